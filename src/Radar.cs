using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A round radar on the HUD: each blip is a copy of a blip image placed at its target's offset from
/// the player, turned by GetPlayerRotation so that up is that heading, Range world units to Radius
/// on screen; blips further out stay on the rim. A target has one blip, the first set for it. The
/// player's marker points the player's way.
/// </summary>
public class Radar : MonoBehaviour
{
    [System.Serializable]
    public class Blip
    {
        public Transform target;
        public Image image;
    }

    public Image AllyPrefab;
    public Image DestinationPrefab;
    public Image EnemyPrefab;
    public Image PlayerBlip;
    public float Range = 1000f;
    public float Radius = 100f;

    public Transform player;
    public List<Blip> Blips = new List<Blip>();

    /// <summary>
    /// Shows the player's marker and drops the blips whose targets are gone.
    /// </summary>
    public void Initialize()
    {
        PlayerBlip.gameObject.SetActive(player != null);
        Blips.RemoveAll(b => b.target == null && Remove(b));
    }

    public void SetEntitiy(Transform target, Image prefab)
    {
        if (Blips.Exists(b => b.target == target))
        {
            return;
        }
        Image image = Instantiate(prefab, transform);
        image.name = target.name;
        Blips.Add(new Blip { target = target, image = image });
        Place(Blips[Blips.Count - 1]);
    }

    public void RemoveEntity(Transform target)
    {
        Blips.RemoveAll(b => b.target == target && Remove(b));
    }

    protected virtual float GetPlayerRotation()
    {
        return player != null ? player.eulerAngles.y : 0f;
    }

    void LateUpdate()
    {
        Blips.RemoveAll(b => b.target == null && Remove(b));
        Blips.ForEach(Place);
        if (player != null)
        {
            PlayerBlip.transform.localRotation = Quaternion.Euler(0f, 0f, GetPlayerRotation() - player.eulerAngles.y);
        }
    }

    private void Place(Blip blip)
    {
        if (player == null)
        {
            return;
        }
        Vector3 offset = Quaternion.Euler(0f, -GetPlayerRotation(), 0f) * (blip.target.position - player.position);
        Vector2 onRadar = new Vector2(offset.x, offset.z) * (Radius / Range);
        blip.image.GetComponent<RectTransform>().anchoredPosition = onRadar.magnitude > Radius ? onRadar.normalized * Radius : onRadar;
    }

    private static bool Remove(Blip blip)
    {
        if (blip.image != null)
        {
            Destroy(blip.image.gameObject);
        }
        return true;
    }
}
