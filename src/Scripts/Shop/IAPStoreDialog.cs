/// <summary>
/// The store dialog. It shows no products: the game has no purchase flow.
/// </summary>
public class IAPStoreDialog : GenericDialog
{
	public void Init()
	{
	}

	public void Close()
	{
		Show(false);
		ButtonClick_Close();
	}
}
