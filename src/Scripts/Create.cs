using UnityEngine;
using UnityEngine.EventSystems;

public class Create : MonoBehaviour
{
    public Transform spawnPoint_X;
    public Transform spawnPoint_Y;
    public Transform spawnPoint_Z;

    [HideInInspector]
    public Transform spawnPoint;

    [HideInInspector]
    public Material spawnColor;
    public Transform blocks_parent;

    void Start()
    {
        spawnPoint = spawnPoint_Y;
    }

    public void Create_NormalBlock()
    {
        // Loads the prefab under Resources/Block/ named like the clicked button. A missing asset
        // gives null and Instantiate throws.
        GameObject block = Instantiate(Resources.Load("Block/" + EventSystem.current.currentSelectedGameObject.name), blocks_parent) as GameObject;
        block.transform.localPosition = new Vector3(spawnPoint.position.x, spawnPoint.position.y, spawnPoint.position.z);
        // The coloured mesh must sit at child 0/0/0 of the prefab.
        block.transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<MeshRenderer>().material = spawnColor;
        block.GetComponentInChildren<Drag>().FocusO();
    }
}
