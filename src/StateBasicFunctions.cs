/*
 * Declares three serializable enums; CharacterState gives its members fixed integer values 0 to 4,
 * so stored or cast values stay stable.
 */
using UnityEngine;
[System.Serializable]
public enum CharacterState
{

	Idle = 0,
	Walking = 1,
	Trotting = 2,
	Running = 3,
	Jumping = 4
}

[System.Serializable]
public enum DamageType
{
	Blunt,
	Sharp,
	Piercing,
	Heat,
	Cold,
	None
}

[System.Serializable]
public enum MovementTransferOnJump
{
	None,
	InitTransfer,
	PermaTransfer,
	PermaLocked
}
