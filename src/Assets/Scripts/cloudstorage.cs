using UnityEngine;
using Firebase;
using Firebase.Storage;
using System.Threading.Tasks;
 
public class cloudstorage : MonoBehaviour
{
    FirebaseStorage storage;
    StorageReference reference;
     
    // Start is called before the first frame update
     
    void Start()
    {
        storage = FirebaseStorage.DefaultInstance;
    }
 
    public void uploadfile()
    {
        // The remote name and the local file name are set separately, so each can be changed
        // without the other.
        reference = storage.RootReference.Child("channel.png");
        string localURL = "file://" + Application.persistentDataPath + "/chanel.png";
        // The continuation may run off Unity's main thread, so it only logs. Keep Unity API calls
        // out of it.
        reference.PutFileAsync(localURL).ContinueWith((Task<StorageMetadata> task) =>{
            if (task.IsCompletedSuccessfully) {
                Debug.Log("successful");
            } else {
                Debug.LogError(task.Exception);
            }
        });
    }
 
    public void getfile()
    {
        reference = storage.RootReference.Child("sportcar.xml");
        // The download goes into persistentDataPath under the same name as the remote object.
        string localURL = "file://" + Application.persistentDataPath + "/sportcar.xml";
        reference.GetFileAsync(localURL).ContinueWith(task => {
          if (task.IsCompletedSuccessfully) {
            Debug.Log("successfully downloaded");
          } else {
            Debug.LogError(task.Exception);
          }
        });
    }
 
    // Update is called once per frame
    void Update()
    {

    }

}
