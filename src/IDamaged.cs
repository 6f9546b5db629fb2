/// <summary>
/// Anything that takes hits: OnDamaged applies the damage and returns the amount really dealt.
/// </summary>
public interface IDamaged
{
    float hp { get; }
    float OnDamaged(float d);
}
