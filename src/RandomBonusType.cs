/// <summary>
/// Whether a circle drops a bonus: never, when the special-bonus cooldown allows, or always.
/// </summary>
public enum RandomBonusType
{
    None,
    Have,
    HaveRequired
}
