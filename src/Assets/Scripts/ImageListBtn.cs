using UnityEngine;
using UnityEngine.UI;
using static deform;
using static IOcontrol;
using Slider = UnityEngine.UI.Slider;

public class ImageListBtn : MonoBehaviour
{
    [SerializeField] public GameObject bottomObject;
    private string fileName;

    private void Start()
    {
        bottomObject = GameObject.Find(DM.bottomName);
        // The label text is read once here, so later label changes do not change what a click
        // loads.
        fileName = transform.GetComponentInChildren<Text>().text;

    }

    public void ImageListBtnClick()
    {
        // Drops the ".png" suffix because Resources paths take no extension, so a "tree.png" label
        // loads "deImage/tree".
        fileName = fileName.Replace(".png", "");
        
        Texture2D selectedTexture = Resources.Load<Texture2D>("deImage/" + fileName);
        
        bottomObject.transform.GetComponent<Renderer>().material.mainTexture = selectedTexture;

        bottomObject.transform.localPosition = new Vector3(0, -199f, 0);


        DM.saveListPopup.gameObject.SetActive(false);

    }
}
