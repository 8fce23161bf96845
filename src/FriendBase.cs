/*
 * Fills a scroll view with one row per friend in the loaded friend list, showing each viewer ID,
 * and closes the parent dialog when a row's button is pressed.
 */
using UnityEngine;
using System.Xml.Serialization;
using Wizard;

public class FriendBase : MonoBehaviour
{
    [SerializeField]
    NguiObjs ListItemObjs;
    [SerializeField]
    UIScrollView FriendScrollView;
    DialogBase ParentDialog;

    public void CreateFriendList(DialogBase parent)
    {
        ParentDialog = parent;
        for (int index = 0; index < Data.FriendInfo.data.friendList.Count; index++)
        {
            NguiObjs work = null;
            // The first row reuses the template object itself; each later row is a clone added
            // under the scroll view.
            if (index == 0)
            {
                work = ListItemObjs.GetComponent<NguiObjs>();
            }
            else
            {
                work = NGUITools.AddChild(FriendScrollView.gameObject,ListItemObjs.gameObject).GetComponent<NguiObjs>();
            }

            //ビューワIDの表示
            var ViewerId = Data.FriendInfo.data.friendList[index].viewerId;
            work.labels[0].text = ViewerId.ToString();

            //ボタンイベントの登録
            work.buttons[0].onClick.Clear();
            work.buttons[0].onClick.Add(new EventDelegate(() =>
            {
                InviteFriend(ViewerId);
            }));
        }
        // Resets the scroll position 0.2 seconds later through Invoke, which finds the method by
        // its name.
        Invoke("ResetPositionDelay", 0.2f);
    }

    void ResetPositionDelay()
    {
        FriendScrollView.ResetPosition();
    }

    void InviteFriend(int viewer_id)
    {
        ParentDialog.CloseWithoutSelect();
    }

}
