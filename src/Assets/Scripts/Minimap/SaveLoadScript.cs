using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Button hooks forwarding to DataController.instance, which must exist first.
/// </summary>
public class SaveLoadScript : MonoBehaviour  // 세이브 로드 기능만 하는 스크립트
{
	[SerializeField] private GameObject UI_Controller;

    public void Save()
	{
        DataController.instance.SaveData();
    }

	public void Load()
	{
        DataController.instance.LoadData();
    }
}
