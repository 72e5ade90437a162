/*
 * Holds cloud activation details for a machine and a classroom, and the school and room names of a
 * cloud classroom.
 */
using System;

namespace K12SmartLessonForPad.Forms.Models.PlatformModels
{
  public class CloudActivateModel
  {
    
    public string MachineCode { get; set; }
    

    public string ActiveCode { get; set; }
    

    public string SchoolCode { get; set; }
    

    public string ClassRoomID { get; set; }
    

    public string ClassRoomName { get; set; }
    

    public string RegionID { get; set; }
    

    public string RegionName { get; set; }
    

    /// <summary>
    /// Nullable, so an activation can exist with no expiration date recorded.
    /// </summary>
    public DateTime? ExpirationDate { get; set; }
    
  }

  public class CloudClassroomInfoModel
  {
    
    public string SchoolName { get; set; }
    
    
    public string RoomName { get; set; }
    
    
    public int RoomId { get; set; }
    
  }
}
