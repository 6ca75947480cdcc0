using System.Collections;
using UnityEngine;

public class TestingIAP : MonoBehaviour
{
    public IAPManager manager;

    // Start is called before the first frame update
    void Start()
    {
        manager.InitIAP();
    }

    IEnumerator Printer()
    {
        for (int i = 0; i < 20; i++)
        {
            yield return new WaitForSeconds(1);
            print(manager.gameObject.name);
        }

    }
}
