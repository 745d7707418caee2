
/*
 * Singly linked list node. AddSelfToList appends the node after the list's last item, or makes it
 * both first and last when the list is empty, and GetNext follows the chain.
 */
namespace SynchroStudioCore.Common.SupportClasses;

public class ListNode
{
    protected ListNode pNext;

    public void AddSelfToList(ref LinkedList el)
    {
        if (this != null)
        {
            if (el.mLastListItem != null)
            {
                el.mLastListItem.pNext = this;
                el.mLastListItem = this;
            }
            else
            {
                el.mFirstListItem = this;
                el.mLastListItem = this;
            }
        }
    }

    public ListNode GetNext()
    {
        return pNext;
    }
}
