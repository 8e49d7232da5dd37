using UnityEngine;
using UnityEngine.UI;

public class Panel_Controller : MonoBehaviour  // 패널 한 장
{
    [SerializeField] RawImage image;

    /// <summary>
    /// Drops only the reference. The texture object itself is not destroyed here.
    /// </summary>
    public void resetImage()
    {
        image.texture = null;
    }

    public RawImage GetRawImage()
    {
        return image;
    }
}
