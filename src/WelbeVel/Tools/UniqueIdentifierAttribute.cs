/*
 * Empty property attribute used as a marker; RewardBase puts it on its serialized id field.
 */
using UnityEngine;

namespace WelbeVel.Tools
{
    #region Class
    public class UniqueIdentifierAttribute : PropertyAttribute { }
    #endregion
}
