/// <summary>
/// The two currencies: gold is HardCurrency, cash is SoftCurrency.
/// </summary>
public enum CurrencyType
{
    HardCurrency,
    SoftCurrency
}
