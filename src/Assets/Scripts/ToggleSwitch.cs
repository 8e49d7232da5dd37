using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ToggleSwitch : MonoBehaviour, IPointerClickHandler
{
    /// <summary>
    /// Static, so all switches and loadxml share one backend choice. Slider value 0 means SQL and 1
    /// means Firebase.
    /// </summary>
    public static bool isSQL = true;
    
    public static bool isFirebase => !isSQL;
    
    private Slider slider;

    private void Awake()
    {
        slider = GetComponent<Slider>();
        slider.value = isSQL ? 0 : 1;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        Debug.Log("ToggleSwitch: " + slider.value);
        isSQL = !isSQL;
        slider.value = isSQL ? 0 : 1;
    }
}
