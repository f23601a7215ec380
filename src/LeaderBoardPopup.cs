/*
 * Show opens the popup with empty rows. It then loads the top players at once if the player is
 * signed in to Facebook, or after a successful sign-in, and otherwise shows a message.
 * LoadTopPlayers fills the rows from the database list in reverse and colours the first three
 * gold. It finds the player's own rank among them or asks the database for it, and ShowYourRank
 * stores that rank in PopupSystem as well as showing it.
 */
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;

/// <summary>
/// The top players, highest score first, with their ranks, and the player's own rank below. It needs
/// a Facebook sign-in, which it asks for first; from here the player can also post a screenshot or
/// sign out.
/// </summary>
public class LeaderBoardPopup : MonoBehaviour
{
    public RankItem[] rows;
    public UILabel yourRank;

    private static readonly Color topColor = new Color(1f, 0.84f, 0f);

    public void Show()
    {
        gameObject.SetActive(true);
        // Rows left over from an earlier opening stay hidden until new data arrives.
        ClearRows();
        if (FB.IsLoggedIn)
        {
            LoadTopPlayers();
            return;
        }
        FBManager.Instance.Login((action, state, message) =>
        {
            if (state == TaskState.Success)
            {
                LoadTopPlayers();
            }
            else
            {
                PopupSystem.Instance.ShowMessage("Sign in to Facebook to see the leaderboard.");
            }
        });
    }

    private void LoadTopPlayers()
    {
        AlriRelDatabase.Instance.ReadTopPlayers(list =>
        {
            // Cleared again when the read completes, before the new rows are filled.
            ClearRows();
            int yours = 0;
            // The list comes lowest first.
            for (int i = 0; i < list.Count && i < rows.Length; i++)
            {
                // Reading from the end puts the highest score first: with 5 entries, row 0 takes
                // list[4] and row 4 takes list[0]. Entries beyond rows.Length are not shown.
                var user = list[list.Count - 1 - i] as Dictionary<string, object>;
                RankItemData data = new RankItemData();
                data.name = Util.TryGetDictString(user, AlriRelDatabase.NICK_NAME);
                data.userId = Util.TryGetDictString(user, AlriRelDatabase.USER_ID);
                data.avatarUrl = Util.TryGetDictString(user, AlriRelDatabase.AVATAR_URL);
                data.score = Util.TryGetDictInt(user, AlriRelDatabase.SCORE);
                data.rank = i + 1;
                rows[i].gameObject.SetActive(true);
                // Ranks 1 to 3 get topColor; the rest are white.
                rows[i].SetData(data, data.rank <= 3 ? topColor : Color.white);
                // Finding the player among the shown rows saves a database read of the rank.
                if (data.userId == PopupSystem.Instance.myData.userId)
                {
                    yours = data.rank;
                }
            }
            if (yours > 0)
            {
                ShowYourRank(yours);
            }
            else
            {
                // The player is not among the shown rows, so the rank is read from the database by
                // PopupSystem.id.
                AlriRelDatabase.Instance.ReadUserRank(PopupSystem.Instance.id, ShowYourRank);
            }
        });
    }

    private void ShowYourRank(int rank)
    {
        PopupSystem.Instance.userRank = rank;
        yourRank.text = string.Format("Your rank: {0}", rank);
    }

    private void ClearRows()
    {
        yourRank.text = string.Empty;
        for (int i = 0; i < rows.Length; i++)
        {
            rows[i].gameObject.SetActive(false);
        }
    }

    public void OnShareClick()
    {
        SoundManager.Instance.PlaySfx("click");
        FBManager.Instance.PostScreenShot((action, state, message) =>
        {
            if (action == FacebookAction.PostScreenShot && state == TaskState.Success)
            {
                PopupSystem.Instance.ShowMessage("Screenshot posted!");
            }
        });
    }

    public void OnLogoutClick()
    {
        SoundManager.Instance.PlaySfx("click");
        // Signing out also closes the popup.
        FBManager.Instance.Logout();
        Hide();
    }

    public void OnCloseClick()
    {
        SoundManager.Instance.PlaySfx("click");
        Hide();
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
