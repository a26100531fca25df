/*
 * Declares an empty Account class with no members in Gravity.Chicken.
 */
namespace Gravity.Chicken{
	public class Account{

	}
}
