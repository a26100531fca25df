namespace Gravity.Chicken
{
    /// <summary>
    /// Arguments of CreateAccount and Login.
    /// </summary>
    public class AccountArgs
    {
        public LoginType loginType;
        public string deviceID;
    }

    /// <summary>
    /// Arguments of Reconnect: the token of the last login.
    /// </summary>
    public class ReconnectArgs
    {
        public string loginToken;
        public LoginType loginType;
        public string deviceID;
    }
}
