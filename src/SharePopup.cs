/*
 * A popup with two share buttons: each hides the popup first, then either starts a friend invite
 * or passes preset text to ShareApp.shareText.
 */
using UnityEngine;

public class SharePopup : MonoBehaviour {

	public void Show() {
		this.gameObject.SetActive (true);
	}

	public void Hide() {
		this.gameObject.SetActive (false);
	}

	public void OnFacebookClick() {
		Hide ();
			
		FBManager.Instance.InviteFriend (delegate(FacebookAction action, TaskState state, string message) {
			// Failed or other invite results show nothing; only a successful invite shows a
			// message.
			if (action == FacebookAction.InviteFriend && state == TaskState.Success) {
				PopupSystem.Instance.ShowMessage("Invite success!");
			}
		});
	}

	public void OnOtherClick() {
		Hide ();
		ShareApp.shareText (string.Empty, "Hi, friend", "It's a lovely game to play. Play it with me :) market://details?id=com.block.shooter_geometries");
	}
}
