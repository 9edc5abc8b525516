/*
 * On Amazon builds, during Awake, destroys the listed objects, hides the game services object and
 * shows the level selector. Other platforms are left unchanged.
 */
using UnityEngine;

public class ForAmazon : MonoBehaviour
{
    public GameObject[] GOs;
    public GameObject GameServices;
    public GameObject LvlSlector;

    // Use this for initialization
    void Awake ()
    {
        if(AndroidPlugin.Core.IsAmazon() == true)
        {
            foreach (var go in GOs)
                Destroy(go);

            GameServices.SetActive(false);
            LvlSlector.SetActive(true);
    }
    }
}
