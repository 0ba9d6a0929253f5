/// <summary>
/// Only wraps SNSName, the share targets that SNSController.post switches on.
/// </summary>
public class ExternalManager
{
    public enum SNSName
    {
        twitter,
        facebook,
        line,
    }
}
