using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Maps colour names to indexes into colors and checks, which must share this order, and sets
/// Create.spawnColor.
/// </summary>
public class ColorSelect : MonoBehaviour
{
    Create create_script;
    public GameObject[] checks;
    public Material[] colors;
    MeshRenderer[] meshRenderers;
    int colorInt;

    void Start()
    {
        // Create must be on the same GameObject. colors[0] is the starting spawn colour.
        create_script = GetComponent<Create>();
        create_script.spawnColor = colors[0];
    }

    public void ColorStaters(string color)
    {
        // An unmatched name leaves colorInt at its previous value, so the last chosen colour is
        // applied again.
        switch (color)
        {
            case "Red":
                colorInt = 0;
                break;

            case "Orange":
                colorInt = 1;
                break;

            case "Yellow":
                colorInt = 2;
                break;
            case "Green":
                colorInt = 3;
                break;
            case "Blue":
                colorInt = 4;
                break;
            case "Purple":
                colorInt = 5;
                break;
            case "White":
                colorInt = 6;
                break;
            case "Black":
                colorInt = 7;
                break;
            case "Brown":
                colorInt = 8;
                break;
            case "Pink":
                colorInt = 9;
                break;
            case "LightGreen":
                colorInt = 10;
                break;
            case "Gray":
                colorInt = 11;
                break;
            case "Apricot":
                colorInt = 12;
                break;
            case "Indigo":
                colorInt = 13;
                break;
            case "FluorescentYellow":
                colorInt = 14;
                break;
            case "FluorescentPink":
                colorInt = 15;
                break;
        }
        create_script.spawnColor = colors[colorInt];
        CheckChange(colorInt);
    }

    public void ClickColor()
    {
        // The clicked UI object's name picks the colour, so buttons must be named exactly as these
        // cases.
        switch (EventSystem.current.currentSelectedGameObject.name)
        {
            case "Red":
                colorInt = 0;
                break;

            case "Orange":
                colorInt = 1;
                break;

            case "Yellow":
                colorInt = 2;
                break;
            case "Green":
                colorInt = 3;
                break;
            case "Blue":
                colorInt = 4;
                break;
            case "Purple":
                colorInt = 5;
                break;
            case "White":
                colorInt = 6;
                break;
            case "Black":
                colorInt = 7;
                break;
            case "Brown":
                colorInt = 8;
                break;
            case "Pink":
                colorInt = 9;
                break;
            case "LightGreen":
                colorInt = 10;
                break;
            case "Gray":
                colorInt = 11;
                break;
            case "Apricot":
                colorInt = 12;
                break;
            case "Indigo":
                colorInt = 13;
                break;
            case "FluorescentYellow":
                colorInt = 14;
                break;
            case "FluorescentPink":
                colorInt = 15;
                break;
        }

        // If a block tagged FocusBlock exists, every MeshRenderer under it is recoloured and its
        // Drag.originalMat gets the same material.
        if (GameObject.FindWithTag("FocusBlock"))
        {
            GameObject focusO = GameObject.FindWithTag("FocusBlock");
            meshRenderers = focusO.GetComponentsInChildren<MeshRenderer>();
            for (int i = 0; i < meshRenderers.Length; i++)
            {
                meshRenderers[i].material = colors[colorInt];
            }
            focusO.GetComponent<Drag>().originalMat = colors[colorInt];
        }

        create_script.spawnColor = colors[colorInt];

        CheckChange(colorInt);
    }

    void CheckChange(int checkInt)
    {
        // Only the check for the chosen index stays active. checkInt must be below checks.Length.
        for (int i = 0; i < checks.Length; i++)
        {
            checks[i].SetActive(false);
        }
        checks[checkInt].SetActive(true);
    }
}
