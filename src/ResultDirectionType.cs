/// <summary>
/// The three result directions: Gareki, Achieve and BestScore.
/// </summary>
public enum ResultDirectionType {
	Gareki,
	Achieve,
	BestScore,
}
