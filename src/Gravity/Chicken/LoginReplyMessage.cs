namespace Gravity.Chicken
{
    /// <summary>
    /// Sent with ReplyLogin: the token that a later Reconnect hands back.
    /// </summary>
    public class LoginReplyMessage
    {
        public string loginToken;
    }
}
