/// <summary>
/// Adds nothing to MovingEffectSkill; SkillEffectAgent reads its per-index EffectType for tracking
/// skills.
/// </summary>
public class TrackEffectSkill : MovingEffectSkill
{

}
