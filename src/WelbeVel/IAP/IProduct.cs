/*
 * A purchasable product, known by a settable string ID.
 */
namespace WelbeVel.IAP
{
    public interface IProduct
    {
        string ID { get; set; }
    }
}
