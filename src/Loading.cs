using UnityEngine;
using UnityEngine.UI;

public class Loading : MonoBehaviour
{


    public float loadingTime;
    public Image loadingBar;
    // Start is called before the first frame update
    void Start()
    {
        loadingBar.fillAmount = 1;

    }

    // Update is called once per frame
    void Update()
    {

        if(loadingBar.fillAmount > 0)
        {
            // Drains from 1 to 0 in loadingTime seconds; for example, 4 gives 0.25 per second.
            loadingBar.fillAmount -= 1 / loadingTime * Time.deltaTime;
        }
        else
        {
            Debug.Log("Spacial Power Bonus...");
        }

     
    }
}
