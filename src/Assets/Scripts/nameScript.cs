using TMPro;
using UnityEngine;


public class nameScript : MonoBehaviour
{
    TextMeshProUGUI resourceText;
    public string filename2; 
    // Use this for initialization
    void Start()
    {
        // Text 컴포넌트를 받아옴
        resourceText = GetComponent<TextMeshProUGUI>();




    }

    // Update is called once per frame
    void Update()
    {

    }

 

    public string GetResource()
    {
        return filename2;

    }

    /// <summary>
    /// Overwrites filename2 rather than appending; GetResource returns the last value set.
    /// </summary>
    public void AddResource(string addition)
    {
        filename2 = addition;
    }
}
