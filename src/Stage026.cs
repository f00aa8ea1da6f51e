using Escape.Core;

/// <summary>
/// 26关: won by Clock_026 once both hands are set.
/// </summary>
public class Stage026 : StageBase
{
}
