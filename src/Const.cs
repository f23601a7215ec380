/*
 * Holds string and integer constants shared across the game: object tags, pool prefab names, a
 * layer name, sound and music clip names, scene names and ad timing values. The class derives from
 * MonoBehaviour but only declares constants, so its values are read as Const.X without any
 * instance.
 */
using UnityEngine;

public class Const : MonoBehaviour
{
	public const string PACKAGE_NAME = "com.block.shooter_geometries";

	public const string IOS_APP_ID = "";

	public const string ADFLYER_KEY = "YOUR_APPSFLYER_DEV_KEY";
	public const string FIREBASE_URL = "https://game-project.firebaseio.example/";

	/// <summary>
	/// Tag strings must match the tags set on objects in the editor; TAG_PLAYER is the same
	/// "Player" tag CameraFollow searches for in Awake.
	/// </summary>
	public const string TAG_WEAPON_ROTATE = "WeaponRotate";
	public const string TAG_WEAPON_DIVIDE = "WeaponDivide";
	public const string TAG_WEAPON_RANDOM_RAY = "WeaponRandomRays";
	public const string TAG_WEAPON_SEEK = "WeaponSeek";
	public const string TAG_WEAPON_LASER = "WeaponLaser";
	public const string TAG_WEAPON_MULTI_LASER = "WeaponMutilLaser";
	public const string TAG_BOMB = "Bomb";
	public const string TAG_LASER_BULLET = "LaserBullet";
	public const string TAG_CIRCLE = "Circle";
	public const string TAG_BOUNDARY = "Boundary";
	public const string TAG_PLAYER = "Player";
	public const string TAG_COIN = "Coin";

	public const string LEFT_SIDE = "LeftSide";
	public const string RIGHT_SIDE = "RightSide";

	/// <summary>
	/// PN_ values are names for TrashMan.spawn, but RandomRayWeapon and RotateWeapon spawn "Bullet"
	/// and SeekWeapon spawns "SeekBullet" by literal string, so renaming a constant here does not
	/// change those calls.
	/// </summary>
	public const string PN_BULLET = "Bullet";
	public const string PN_BOMB_WAVE = "BombWave";
	public const string PN_BOMB_CIRCLE = "BombCircle";
	public const string PN_SMALL_BOMB_CIRCLE = "SmallBombCircle";
	public const string PN_PLAYER_EXP = "PlayerParticleExplosion";
	public const string PN_SPIN_NUMBER = "SpinNumber";
	public const string PN_SPIN_TEXT = "SpinText";
	public const string PN_SEEK_BULLET = "SeekBullet";
	public const string PN_CIRCLE_PARTICAL = "CircleParticle";
	public const string PN_BONUS = "Bonus";
	public const string PN_CIRCLE = "Circle";
	public const string PN_NUCLEAR_BOMB = "NuclearBomb";

	public const string LAYER_CIRCLE = "Circle";

	public const string SFX_CLICK = "click";
	public const string SFX_GET_BONUS = "get_bonus";
	/// <summary>
	/// SFX_LASER and SFX_LASER_MUTIRAYS resolve to the same clip name, so both play the same sound.
	/// </summary>
	public const string SFX_LASER = "laser_multiray";
	public const string SFX_LASER_MUTIRAYS = "laser_multiray";
	public const string SFX_ENEMY_EXP = "explosion_enemy";
	public const string SFX_PLAYER_EXP = "explosion_player";
	public const string SFX_BULLET_HIT = "bullet_hit";
	public const string SFX_MACHINE_GUN_SHOT_1 = "machine_gun_shot_1";
	public const string SFX_MACHINE_GUN_SHOT_2 = "machine_gun_shot_2";
	public const string SFX_MACHINE_GUN_WAVE_1 = "machine_gun_wave_1";
	public const string SFX_MACHINE_GUN_WAVE_2 = "machine_gun_wave_2";
	public const string SFX_WEAPON_SEEK = "weapon_seek";
	public const string SFX_SAW = "saw";
	public const string SFX_DEATH = "death";
	public const string SFX_ROCKET = "rocket";


	public const string MUSIC_GAMEPLAY_1 = "music_1";
	public const string MUSIC_GAMEPLAY_2 = "music_2";
	public const string MUSIC_GAMEPLAY_3 = "music_3";
	public const string MUSIC_GAMEPLAY_4 = "music_4";
	/// <summary>
	/// MUSIC_INTRO has the same value as MUSIC_GAMEPLAY_1, so the intro and the first gameplay
	/// track are one clip.
	/// </summary>
	public const string MUSIC_INTRO = "music_1";

	/// <summary>
	/// Scene names are plain strings; nothing here checks them against the scenes actually in the
	/// build.
	/// </summary>
	public const string SCENE_HOME = "Home";
	public const string SCENE_PvP_QUICK_PLAY = "QuickPlay";
	public const string SCENE_PvP_FRIEND_PLAY = "Friend";
	public const string SCENE_PvP_MODE = "Mode";
	public const string SCENE_LOADING = "LoadingScene";
	public const string SCENE_GAME = "Game";

	public const string URL_RATE = "market://details?id=com.block.shooter_geometries";

	public const int ADMOB_SHOW_CYCLE = 4; 
	public const int AD_NOT_SHOW_DURATION = 3; 
}
