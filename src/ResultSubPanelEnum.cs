/// <summary>
/// Result sub panels; Main is 0, Gatya 1, and the other two follow as 2 and 3.
/// </summary>
public enum ResultSubPanelEnum {
	Main = 0,
	Gatya = 1,
	ResultDirection,
	Review,
}
