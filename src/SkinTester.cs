/*
 * Keyboard test hook for a Skinner on the same object: J adds jet boots and security pockets, K
 * removes them, L adds power armor and semicolon removes it.
 */
using UnityEngine;

public class SkinTester : MonoBehaviour
{

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.J))
        {
            GetComponent<Skinner>().AddSkin(eSkinnerSkinType.JetBoots);
            GetComponent<Skinner>().AddSkin(eSkinnerSkinType.SecurityPockets);
            // Each branch ends with ApplySkin after its AddSkin or RemoveSkin calls, and the
            // else-if chain handles one key per frame.
            GetComponent<Skinner>().ApplySkin();
        }
        else if (Input.GetKeyDown(KeyCode.K))
        {
            GetComponent<Skinner>().RemoveSkin(eSkinnerSkinType.JetBoots);
            GetComponent<Skinner>().RemoveSkin(eSkinnerSkinType.SecurityPockets);
            GetComponent<Skinner>().ApplySkin();
        }
        else if (Input.GetKeyDown(KeyCode.L))
        {
            GetComponent<Skinner>().AddSkin(eSkinnerSkinType.PowerArmor);
            GetComponent<Skinner>().ApplySkin();
        }
        else if (Input.GetKeyDown(KeyCode.Semicolon))
        {
            GetComponent<Skinner>().RemoveSkin(eSkinnerSkinType.PowerArmor);
            GetComponent<Skinner>().ApplySkin();
        }
    }
}
