internal class DefaultLayout : ComponentBase
{
    public DefaultLayout() : base(StringTable.fdf(20602),StringTable.fdf(20579), 2) 
    { 
		PaddingY = 25; 
	}

}
