/*
 * Holds shared string constants, tag names and two keys for music and audio values, declared const
 * so other code reads them through the class name without needing an instance of this component.
 */
using UnityEngine;

public class GameConst : MonoBehaviour
{
	public const string tagMainCamera="MainCamera";
	public const string tagGear="Gear";
	public const string tagRack="Rack";
	public const string tagMoveKey="MoveKey";
	public const string tagSwitchTarget="SwitchTarget";
	public const string tagLightLine="LightLine";
	public const string tagLightPoint="LightPoint";
	public const string tagRackMoveSoundObj="RackMoveSound";
	public const string tagWinOrFailSoundObj="WinOrFailSound";

	public const string gameMusicKey="GameMusicValue";
	public const string gameAudioKey="GameAudioValue";
}
