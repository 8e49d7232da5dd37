/*
 * Holds the current world room coordinates in a static instance set in Awake. SetTarget moves the
 * target to that room, shows the coordinates and reloads the rooms around it.
 */
using UnityEngine;
using UnityEngine.UI;

public class IOcontrol : MonoBehaviour
{
    public static IOcontrol IO;

    public class Visit
    {
        public int wx;
        public int wz;
    }

    public int wx;
    public int wz;
    public Visit myVisit = new Visit();
    public int presentPay;

    public Transform target;
    public Text WX;
    public Text WZ;

    void Awake()
    {
        IO = this;
    }

    public int GetWx()
    {
        return wx;
    }

    public int GetWz()
    {
        return wz;
    }

    public void SetWx(int x)
    {
        wx = x;
    }

    public void SetWz(int z)
    {
        wz = z;
    }

    //방 중앙으로 이동하고 주변 방을 다시 불러옴
    public void SetTarget()
    {
        // Rooms are 200 units apart, e.g. wx 2, wz -1 gives (400, 0, -200).
        target.localPosition = new Vector3(wx * 200, 0, wz * 200);
        WX.text = wx.ToString();
        WZ.text = wz.ToString();
        // Reloading uses the wx and wz set just before, which LoadWorld reads from IOcontrol.IO.
        WorldDataManager.instance.LoadWorld();
        Load.BS.timei = 0;
        Load.BS.timej = 0;
        loadxml.instance.timei = 0;
        loadxml.instance.timej = 0;
    }

    public void movehome()
    {
        target.localPosition = Vector3.zero;
    }
}
