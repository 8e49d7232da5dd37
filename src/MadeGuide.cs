using System.Collections.Generic;
using UnityEngine;

public class MadeGuide : MonoBehaviour
{
    MadeGuideParent madeGuideParent_scirpt;

    List<Transform> transforms = new List<Transform>();


    // 만들기 안내 블록 이름순으로 정렬
    public int chileIndex;
    public string blockName;

    public bool isX90;
    public bool isY90;
    public bool isZ90;

    // Start is called before the first frame update
    void Start()
    {
        madeGuideParent_scirpt = GetComponentInParent<MadeGuideParent>();

        chileIndex = transform.GetSiblingIndex();
        // Uses the great-grandparent's name with "(Clone)" stripped, so it matches the base name
        // inside instantiated block names.
        blockName = transform.parent.parent.parent.gameObject.name;
        blockName = blockName.Replace("(Clone)", "");
    }

    void OnTriggerEnter(Collider other) // other 동기화에 들어온 블록 감지 , tran 랜더러의 블록 감지
    {
        // Rounding comes before % 90, so 89.6 rounds to 90 and counts as aligned. localEulerAngles
        // are 0..360, so the test is true only at whole multiples of 90: 180 gives true, 45 gives
        // false.
        float otherX90 = Mathf.Round(other.transform.localEulerAngles.x);
        float otherY90 = Mathf.Round(other.transform.localEulerAngles.y);
        float otherZ90 = Mathf.Round(other.transform.localEulerAngles.z);


        if (otherX90 % 90 > -1 && otherX90 % 90 < 1)
        {
            isX90 = true;
        }
        else
        {
            isX90 = false;
        }

        if (otherY90 % 90 > -1 && otherY90 % 90 < 1)
        {
            isY90 = true;
        }
        else
        {
            isY90 = false;
        }

        if (otherZ90 % 90 > -1 && otherZ90 % 90 < 1)
        {
            isZ90 = true;
        }
        else
        {
            isZ90 = false;
        }

        // A touch counts only when the alignment flags match the parent's, the name contains this
        // guide's blockName, and the collider isn't already tracked. The list keeps one collider
        // from sending TouchOn twice.
        if (madeGuideParent_scirpt.isX90 == isX90 && madeGuideParent_scirpt.isY90 == isY90 && madeGuideParent_scirpt.isZ90 == isZ90 && !transforms.Contains(other.transform) && other && other.gameObject.name.Contains(blockName))
        {
            transforms.Add(other.transform);

            madeGuideParent_scirpt.TouchOn(chileIndex, other.gameObject);

        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (transforms.Contains(other.transform))
        {
            transforms.Remove(other.transform);
            // TouchOff is sent only for colliders that earlier produced a TouchOn.
            madeGuideParent_scirpt.TouchOff(chileIndex);
        }
    }



}
