/*
 * Types shared by the Facebook calls: which task ran, how it ended, and the callbacks that report
 * a task result, a user profile and a profile picture.
 */
using UnityEngine;

public enum FacebookAction
{
    None,
    Login,
    PostScreenShot,
    InviteFriend,
    PostFeed,
    LoadProfilePicture,
    LoadUserProfile
}

public enum TaskState
{
    Success,
    Cancel,
    Error
}

public delegate void FacebookTaskFinishDelegate(FacebookAction action, TaskState state, string message);

public delegate void UserProfileDelegate(string name, string uid);

public delegate void LoadProfilePictureDelegate(Texture2D texture);
