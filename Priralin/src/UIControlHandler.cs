/*
 * Base per-control behaviour; returning false from Update detaches it.
 */
namespace Priralin
{
	public class UIControlHandler
	{
		public UIControl owner;
		
		public virtual bool Update()
		{
			return true;
		}
		
		public virtual void OnClick()
		{
		}
	}
}
