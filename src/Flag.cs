/*
 * Applies the saved flag choice to the material and assigns it to this skinned mesh each time the
 * object is enabled. Flags on a ship whose root CharacterShip is an Enemy are left unchanged. The
 * id "Default" uses the inspector texture; any other id is looked up in the Database.
 */
using UnityEngine;
using WelbeVel;

public class Flag : MonoBehaviour 
{

    SkinnedMeshRenderer rend;
    public Material mat;
    public Texture Default;

    void Awake()
    {
        rend = GetComponent<SkinnedMeshRenderer>();
    }

    void OnEnable() 
    {
        SetFlag();
    }

    public void SetFlag()
    {
        if (transform.root.GetComponent<CharacterShip>() is Enemy)
        {
            return;
        }

        string flagID = ZPlayerPrefs.GetString("CurrentFlag", "Default");

        if (flagID == "Default")
        {
            mat.mainTexture = Default;
        }
        else
        {    
            mat.mainTexture = Singleton<Database>.Instance.GetFlag(flagID).Texture;
        }

        rend.material = mat;
    }
}
