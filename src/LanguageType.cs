/// <summary>
/// The same four languages as Entity_Sheet1.Param's text columns, numbered 0 to 3.
/// </summary>
public enum LanguageType {
	Japanese = 0,
	English = 1,
	Chinese = 2,
	Vietnamese = 3,
}
