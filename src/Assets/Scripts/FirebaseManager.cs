/*
 * Uploads a chosen file to Firebase Storage and logs the outcome; FS points to the instance set in
 * Awake.
 */
using System.IO;
using Firebase.Storage;
using UnityEngine;

// 저장한 파일을 Firebase Storage에 올린다
public class FirebaseManager : MonoBehaviour
{
    public static FirebaseManager FS;

    void Awake()
    {
        FS = this;
    }

    public void SaveOneButton(FileManager.SaveData data)
    {
        string fileName = Path.GetFileName(data.filePath);
        // Only the file name is used as the storage key, at the root, so same-named files from
        // different folders share one object.
        StorageReference reference = FirebaseStorage.DefaultInstance.RootReference.Child(fileName);
        reference.PutFileAsync("file://" + data.filePath).ContinueWith(task =>
        {
            if (task.IsFaulted)
            {
                Debug.LogError("upload failed: " + fileName);
            }
            else
            {
                Debug.Log("successful: " + fileName);
            }
        });
    }
}
