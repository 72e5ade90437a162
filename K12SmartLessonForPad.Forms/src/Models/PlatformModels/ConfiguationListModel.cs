/*
 * Describes a list of named configurations, each with an official and a test endpoint set of
 * identical shape.
 */
using System.Collections.Generic;

namespace K12SmartLessonForPad.Forms.Models.PlatformModels
{
  public class ConfiguationListModel
  {
    
    public List<ConfiguationListItemModel> list { get; set; }
    
    
  }

  public class ConfiguationListItemModel
  {
    
    public string id { get; set; }
    
    
    public string name { get; set; }
    
    
    public OfficialDate official_date { get; set; }
    
    
    public OfficialDate test_date { get; set; }
    
    
  }

  public class OfficialDate
  {
    
    /// <summary>
    /// Ports are kept as strings next to their URLs, so they need parsing before use as numbers;
    /// the record also carries client and admin credentials.
    /// </summary>
    public string socketUrl { get; set; }
    
    
    public string socketUrlPort { get; set; }
    
    
    public string webUrl { get; set; }
    
    
    public string webUrlPort { get; set; }
    
    
    public string clientId { get; set; }
    
    
    public string clientSecret { get; set; }
    
    
    public string adminUsername { get; set; }
    
    
    public string adminPassword { get; set; }
    
    
  }
}
