/*
 * Carries multi-screen events: a login or logout for a screen identified by Id, and a screenshot
 * refresh that holds the image as base64 text.
 */
using K12SmartLessonForPad.EventBus;

namespace K12SmartLessonForPad.Forms.Models.EventModels.MultiScreenModel
{
  public class MultiScreenLoginEventModel : IEventData
  {
    public MultiScreenLoginEventModel(string guid, string name, bool isLogin)
    {
      Id = guid;
      Name = name;
      IsLogin = isLogin;
    }
    public string Id { get; set; }
    public string Name { get; set; }
    public bool IsLogin { get; set; }
  }

  public class MultiScreenShotRefreshEventModel : IEventData
  {
    public MultiScreenShotRefreshEventModel()
    {

    }
    public MultiScreenShotRefreshEventModel(string kid, string imageString)
    {
      Kid = kid;
      ImageString = imageString;
    }
    public string Kid { get; set; }
    public string ImageString { get; set; }
    public byte[] Image
    {
      // Decodes on every read and returns a new array each time. Blank text, or text that is not
      // valid base64, yields null instead of throwing.
      get
      {
        if (string.IsNullOrWhiteSpace(this.ImageString))
        {
          return null;
        }
        try
        {
          return System.Convert.FromBase64String(this.ImageString);
        }
        catch (System.Exception)
        {
          return null;
        }
      }
    }
  }
}
