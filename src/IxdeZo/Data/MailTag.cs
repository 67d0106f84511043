namespace IxdeZo.Data
{
    /// <summary>
    /// 邮件标签, parsed from the mail's "Tag". Normal mails are the ones ReceiveAllMails claims.
    /// </summary>
    public enum MailTag
    {
        Normal,
        Purchase,
        Compensate,
    }
}
