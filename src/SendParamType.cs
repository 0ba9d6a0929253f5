//GetかPostのときに使う
public enum SendParamType
{
	/// <summary>
	/// GET is pinned to 0, so POST takes the value 1.
	/// </summary>
	GET = 0,
	POST,
}
