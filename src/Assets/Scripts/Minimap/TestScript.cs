using UnityEngine;
using UnityEngine.UI;

public class TestScript : MonoBehaviour
{
	[SerializeField] private GameObject map_UI;
	[SerializeField] private InputField input;

    // Start is called before the first frame update
    void Start()
    {
		// The position is logged before SetWorldItem resets it to the origin.
		Vector3 target = map_UI.GetComponent<UI_Controller>().GetWorldItem();
		Debug.Log(target.x);
		Debug.Log(target.z);

		int.TryParse(input.text, out int number);
		map_UI.GetComponent<UI_Controller>().SetWorldItem(0, 0, 0);
	}

    // Update is called once per frame
    void Update()
    {
       
    }
}
