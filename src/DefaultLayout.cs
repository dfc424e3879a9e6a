/// <summary>
/// Layout component built from two string-table entries and value 2, with a stick dead zone of 25.
/// </summary>
internal class DefaultLayout : ComponentBase
{
    public DefaultLayout() : base(StringTable.Get(20602),StringTable.Get(20579), 2) 
    { 
		StickDeadZone = 25; 
	}

}
