using System;
using System.Collections;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;

public class CaptureUploadScript : MonoBehaviour
{
    public static CaptureUploadScript instance;

    public Camera captureCamera;

    void Awake()
    {
        instance = this;
    }

    public void ClickScreenShot(Action<MapData> callback, MapData data)
    {
        StartCoroutine(Upload(callback, data));
    }

    IEnumerator Upload(Action<MapData> callback, MapData data)
    {
        // A screen-sized target with a 24-bit depth buffer.
        RenderTexture screenTexture = new RenderTexture(Screen.width, Screen.height, 24);
        captureCamera.targetTexture = screenTexture;
        Texture2D screenShot = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        captureCamera.Render();
        // ReadPixels reads from RenderTexture.active, so this must come after Render and before
        // the read.
        RenderTexture.active = screenTexture;
        screenShot.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        screenShot.Apply();
        // Both are reset so the camera draws to the screen again and later reads do not hit the
        // freed texture.
        captureCamera.targetTexture = null;
        RenderTexture.active = null;
        byte[] png = screenShot.EncodeToPNG();
        Destroy(screenTexture);
        Destroy(screenShot);

        // Named by map coordinates: x 3 and z -1 give "3_-1.png".
        using (UnityWebRequest www = PostFile(png, data.coordinate_x + "_" + data.coordinate_z + ".png"))
        {
            yield return www.SendWebRequest();
            if (www.error != null)
            {
                Debug.Log("image upload: " + www.error);
                // On a failed upload the callback is never called.
                yield break;
            }
            data.img_url = www.downloadHandler.text;
        }

        if (XmlUploadScript.instance.docu != null)
        {
            using UnityWebRequest www = PostFile(Encoding.UTF8.GetBytes(XmlUploadScript.instance.docu.OuterXml), XmlUploadScript.instance.file_name);
            yield return www.SendWebRequest();
            if (www.error != null)
            {
                Debug.Log("xml upload: " + www.error);
                yield break;
            }
            data.item_url = www.downloadHandler.text;
        }
        // Reached only when every upload succeeded. The stored URLs are the response bodies.
        callback(data);
    }

    UnityWebRequest PostFile(byte[] bytes, string fileName)
    {
        WWWForm form = new WWWForm();
        form.AddBinaryData("file", bytes, fileName);
        return UnityWebRequest.Post(DataBaseManager.instance.getuploadPHP(), form);
    }
}
