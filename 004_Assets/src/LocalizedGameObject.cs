/*
 * On Start, shows its targets only when the manager's current language equals Language and hides
 * them otherwise; with no manager it leaves them untouched.
 */
using UnityEngine;

public class LocalizedGameObject : MonoBehaviour
{
	public GameObject[] targets;
	public string Language = "EN";

    void Start()
    {
        if (LocalizationManager.instance == null)
            return;

        // Checked once at Start, so later language changes do not update these objects.
        if(LocalizationManager.instance.CurrentLanguage != Language)
        {
            foreach (GameObject target in targets)
            {
                target.SetActive(false);
            }
        }
        else
        {
            foreach (GameObject target in targets)
            {
                target.SetActive(true);
            }
        }
    }
}
