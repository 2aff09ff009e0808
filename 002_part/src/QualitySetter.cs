/// <summary>
/// The other name under which CGame calls SetQuality (QualitySetter.Clear).
/// </summary>
public class QualitySetter : SetQuality
{
}
