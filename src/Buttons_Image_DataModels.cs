namespace SocialDedectiveApp
{
    /// <summary>
    /// A button of the action sheet. No member is used yet.
    /// </summary>
    public class Buttons_Image_DataModels
    {
    }
}
