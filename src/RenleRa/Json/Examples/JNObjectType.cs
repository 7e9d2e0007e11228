namespace RenleRa.Json.Examples
{
	/// <summary>
	/// <para>An enumeration of all the types of classes that are available in the example JSON file.</para>
	/// </summary>
	public enum JNObjectType
	{
		/// <summary>
		/// BaseClass is the default value.
		/// </summary>
		BaseClass,
		SubClass
	}
}
