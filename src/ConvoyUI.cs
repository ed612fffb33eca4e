/*
 * Shows the average health of registered allies as an image fill. Allies announced through
 * EventManager.OnRegisterAlly are kept with their Health, and each ally's OnHit recomputes the
 * fill. The bar is hidden on enable until an ally with Health registers. The registration listener
 * follows enable and disable, but the per-ally OnHit listeners are removed only in OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ConvoyUI : MonoBehaviour
{
    public GameObject ConvoySliderObj;
    public Image ConvoySlider;

    protected List<Health> _alliesHealth = new List<Health>();

    #region Unity Functions

    protected void OnEnable()
    {
        EventManager.OnRegisterAlly += RegisterAlly;
        if(ConvoySliderObj != null)
        {
            ConvoySliderObj.SetActive(false);
        }
    }

    protected void OnDisable()
    {
        EventManager.OnRegisterAlly -= RegisterAlly;
    }

    protected void OnDestroy()
    {
        for (int i = 0; i < _alliesHealth.Count; i++)
        {
            if (_alliesHealth[i] != null)
            {
                _alliesHealth[i].OnHit -= OnAllyHit;
            }
        }
    }

    #endregion

    #region Custom Functions

    /// <summary>
    /// Transforms without Health are ignored; registering the same ally twice adds and subscribes
    /// it twice.
    /// </summary>
    protected void RegisterAlly(Transform trans)
    {
        Health health = trans.GetComponent<Health>();
        if (health != null)
        {
            _alliesHealth.Add(health);
            health.OnHit += OnAllyHit;
            if(ConvoySliderObj != null)
            {
                ConvoySliderObj.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Each living ally counts equally whatever its StartHealth, and destroyed allies, which
    /// compare equal to null, leave both the sum and the count. For example, fractions 0.5 and 1.0
    /// give a fill of 0.75.
    /// </summary>
    protected void OnAllyHit()
    {
        float healthFraction = 0.0f;
        int aliveConvoy = 0;

        // Calculate the total helath of the Convoy based on alive units
        for(int i = 0; i < _alliesHealth.Count;i++)
        {
            Health allyHealth = _alliesHealth[i];
            if (allyHealth != null)
            {
                aliveConvoy++;
                healthFraction += allyHealth.CurrentHealth / allyHealth.StartHealth;
            }
        }

        ConvoySlider.fillAmount = healthFraction / aliveConvoy;    
    }

    #endregion
}
