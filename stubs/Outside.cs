// Stand-in for one small outside piece: Unity's standard CharacterMotor movement script, of which
// the scripts use only `enabled`.
using UnityEngine;

public class CharacterMotor : MonoBehaviour
{
}
