/*
 * A tooltip asset holding an icon, text and a completion key. Completed is true only during the
 * frame that the key chosen by Condition, E or Tab, goes down, which suits polling from WaitUntil.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Tool Tip", menuName = "Tool Tip/New Tool Tip", order = 0)]
public class ToolTip : ScriptableObject
{
    public Sprite Icon;
    [SerializeField] bool m_Completed;

    public bool Completed
    {
        get
        {
            if (Condition == Event.E && Input.GetKeyDown(KeyCode.E))
            {
                return true;
            }
            else if (Condition == Event.Tab && Input.GetKeyDown(KeyCode.Tab))
            {
                return true;
            }
            else
                return false;
        }
        protected set
        {
            m_Completed = value;
        }
    }


    public Event Condition;
    public string Content = "";

    private void Awake()
    {
        Completed = false;
    }

    public enum Event
    {
        E,
        Tab
    }
}
