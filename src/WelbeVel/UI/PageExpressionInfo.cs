/*
 * A serializable pair of a page expression string and a UI Text.
 */
using UnityEngine.UI;

namespace WelbeVel.UI
{
    [System.Serializable]
    public class PageExpressionInfo
    {
        public string PageExpression;
        public Text PageText;
    }
}
