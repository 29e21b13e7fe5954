/*
 * Shows the tooltips one at a time in list order. Each waits for the UIManager's tooltip sprite,
 * fades in, waits until its condition fires, fades out, and then starts the next tip about 4.25
 * seconds later.
 */
using System.Collections.Generic;
using Survival.Management;
using UnityEngine;

public class PlayerToolTips : MonoBehaviour
{
    public List<ToolTip> ToolTips = new List<ToolTip>();

    [SerializeField] int TTIndex = 0;
    UIManager Manager => FindObjectOfType<UIManager>();

    private void Start()
    {
        // Needs at least one tooltip in the list.
        StartCoroutine(StartTip(ToolTips[0]));
    }

    private void ToolTip_FadeIn(ToolTip Tip)
    {
        Manager.GetToolTipsSprite().sprite = Tip.Icon;
        Manager.GetToolTipsContent().text = Tip.Content;
        Manager.GetToolTipsParent().GetComponent<Animation>().Play("ToolTip_FadeIn");
    }

    private void ToolTip_FadeOut(ToolTip Tip)
    {
        Manager.GetToolTipsParent().GetComponent<Animation>().Play("ToolTip_FadeOut");
    }

    private System.Collections.IEnumerator StartTip(ToolTip Tip)
    {
        if (Tip != null)
        {
            yield return new WaitUntil(() => Manager.GetToolTipsSprite() != null);
            ToolTip_FadeIn(Tip);
            yield return new WaitUntil(() => Tip.Completed == true);
            yield return new WaitForSeconds(0.25f);
            ToolTip_FadeOut(Tip);
            yield return new WaitForSeconds(4);
            TTIndex++;
            // Past the last tooltip, the indexer throws and the empty catch ends the chain
            // quietly.
            try
            {
                StartCoroutine(StartTip(ToolTips[TTIndex]));
            }
            catch
            {

            }
        }
    }
}
