using UnityEngine;

public class NewQuit : MonoBehaviour
{
    private Save save_script;

    public Transform blocks;

    public GameObject yesOrNo;

    // Start is called before the first frame update
    void Start()
    {
        save_script = GetComponent<Save>();
    }

    /// <summary>
    /// With blocks present the user is asked through yesOrNo first. With none, only the guides are
    /// cleared.
    /// </summary>
    public void ClickNew()
    {
        if (blocks.childCount != 0)
        {
            yesOrNo.SetActive(true);
        }
        else
        {
            if(GameObject.FindWithTag("MadeGuide"))
            foreach(GameObject guide in GameObject.FindGameObjectsWithTag("MadeGuide"))
            {
                Destroy(guide.gameObject);
            }
        }
    }

    public void NewYes()
    {
        // Saving runs before the blocks are destroyed, so the XML still holds them.
        save_script.SaveCtrl();

        // Destroy is deferred to the end of the frame, so childCount stays fixed during the loop
        // and every child is reached.
        for(int i = 0; i < blocks.childCount; i++)
        {
            Destroy(blocks.GetChild(i).gameObject);
        }

        if (GameObject.FindWithTag("MadeGuide"))
            foreach (GameObject guide in GameObject.FindGameObjectsWithTag("MadeGuide"))
            {
                Destroy(guide.gameObject);
            }

        yesOrNo.SetActive(false);
        
    }

    /// <summary>
    /// Same clearing as NewYes, but without saving first.
    /// </summary>
    public void NewNo()
    {
        for (int i = 0; i < blocks.childCount; i++)
        {
            Destroy(blocks.GetChild(i).gameObject);
        }

        if (GameObject.FindWithTag("MadeGuide"))
            foreach (GameObject guide in GameObject.FindGameObjectsWithTag("MadeGuide"))
            {
                Destroy(guide.gameObject);
            }

        yesOrNo.SetActive(false);
    }

    public void ClickQuit()
    {
        Application.Quit();
    }
}
