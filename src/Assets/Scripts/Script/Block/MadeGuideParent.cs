/*
 * Tracks which parts of a guide block are touched. When the distinct touched indices match the
 * count of MadeGuide children found at Start, it destroys the guide once and calls
 * StepMadeGuide.SM.NextStep.
 */
using System.Collections.Generic;
using UnityEngine;

// 만들기 안내 블록: 모든 부분이 맞는 블록에 닿으면 채워진 것으로 보고 다음 단계를 보인다
public class MadeGuideParent : MonoBehaviour
{
    public bool isX90;
    public bool isY90;
    public bool isZ90;

    private List<int> touched = new List<int>();
    private int partCount;
    private bool isFilled;

    void Start()
    {
        // The angle is rounded first, so 179.6 counts as 180 and sets the flag; 45 does not.
        isX90 = Mathf.Round(transform.eulerAngles.x) % 90 == 0;
        isY90 = Mathf.Round(transform.eulerAngles.y) % 90 == 0;
        isZ90 = Mathf.Round(transform.eulerAngles.z) % 90 == 0;
        partCount = GetComponentsInChildren<MadeGuide>().Length;
    }

    public void TouchOn(int index, GameObject block)
    {
        // Repeated touches of one index are counted once.
        if (!touched.Contains(index))
        {
            touched.Add(index);
        }
        // isFilled keeps further touches in the same frame from advancing again, since Destroy
        // takes effect only at the end of the frame.
        if (!isFilled && touched.Count == partCount)
        {
            isFilled = true;
            Destroy(gameObject);
            StepMadeGuide.SM.NextStep();
        }
    }

    public void TouchOff(int index)
    {
        touched.Remove(index);
    }
}
