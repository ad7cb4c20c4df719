/// <summary>
/// Holds an index, a distance and a name together as one value.
/// </summary>
struct casthit {
	public int index;
	public float distance;
	public string name;
}
