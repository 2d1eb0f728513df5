/*
 * Sets how far a skin name label slides back and forth when it is wider than its slot. Each Init
 * takes half the label width minus a fixed half width (78 in Init, 48 for the observer view). It
 * sets the from and to points that far either side of the center, and the tween duration to a
 * tenth of that distance. For example, a label 200 wide in Init gives 100 - 78 = 22, so the points
 * are at ±22 and the duration is 2.2 seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Lobby_SkinName_Anim : MonoBehaviour
{
    /// <summary>
    /// +- 48인 상황에서 사용해야 맞음.Color, 스킨명의 범위를 고려해서 기준이 잡혀 있음...
    /// </summary>
    public UILabel skinName_Label;
    public Transform from;
    public Transform to;
    const float skinName_width_half = 78f;
    const float place_width_half = 48;
    const int MIN_GAP_SIZE = 3;

    public void Init()
    {
        float width_half = skinName_Label.width * .5f;

        float gap = width_half - skinName_width_half;
        // Gaps under 3 are set to 0, so a name that nearly fits stays still.
        if (gap < MIN_GAP_SIZE)
        {
            //원복하자.
            gap = 0;
        }

        from.transform.localPosition = new Vector3(gap, 0, 0);
        to.transform.localPosition = new Vector3(-gap, 0, 0);
        transform.GetComponent<TweenTransform>().duration = gap * 0.1f;
    }


    /// <summary>
    /// +- 48 인 상황에서 사용해야맞음...
    /// </summary>
    public void Init_Observer()
    {
        float width_half = skinName_Label.width * .5f;

        float gap = width_half - place_width_half;
        if (gap < MIN_GAP_SIZE)
        {
            //원복하자.
            gap = 0;
        }

        from.transform.localPosition = new Vector3(gap, 0, 0);
        to.transform.localPosition = new Vector3(-gap, 0, 0);
        transform.GetComponent<TweenTransform>().duration = gap * 0.1f;
    }
}
