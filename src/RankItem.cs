/*
 * Fills one leaderboard row: the name, the best score, and the rank in a given color. When logged
 * in to Facebook, it also loads the player's profile picture into the row.
 */
using Facebook.Unity;
using UnityEngine;

public class RankItem : MonoBehaviour {
    #region Public And Protected Attributes

    public UILabel name;
    public UITexture avatar;
    public UILabel bestScore;
    public UILabel rank;

    #endregion

    /// <summary>
    /// The rank color is given by the caller, so the row itself sets no colors by position.
    /// </summary>
    public void SetData(RankItemData data, Color color) {
        name.text = data.name;
        bestScore.text = string.Format("{0}", data.score);

        if (FB.IsLoggedIn) {
            // The picture arrives later. The avatar check stops the callback writing to a
            // destroyed row.
            FBManager.Instance.LoadProfilePicture(data.userId, (
            result) =>
            {
                if (result != null && avatar != null)
                {
                    Shader shader = Shader.Find("Unlit/Transparent Colored");

                    if (shader != null)
                    {
                        avatar.mainTexture = result;
                    }
                }   
            }
        );
        }


        rank.text = string.Format("{0}", data.rank);
        rank.color = color;
    }

    /// <summary>
    /// Returns a new RankItem on a new, empty GameObject with the given name. It copies neither
    /// this item's data nor its label references.
    /// </summary>
    public RankItem Clone(string name) {
        GameObject obj = new GameObject(name);
        return obj.AddComponent<RankItem>();
    }
}
