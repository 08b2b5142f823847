// Stand-ins for two small outside pieces: Boo's runtime addition, and Unity's standard
// CharacterMotor movement script, of which the scripts use only `enabled`.
using UnityEngine;

namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		// Joins the two operands as text: op_Addition("Block", 5) is "Block5".
		public static string op_Addition (object left, object right) { return string.Concat(left, right); }
	}
}

public class CharacterMotor : MonoBehaviour
{
}
