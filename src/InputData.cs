/// <summary>
/// Player input actions: Idle first, then movement, attack, ability, jump and shoot.
/// </summary>
public enum InputData
{
    Idle,
    MoveLeft,
    MoveRight,
    Attack,
    Ability,
    Jump,
	Shoot
}
