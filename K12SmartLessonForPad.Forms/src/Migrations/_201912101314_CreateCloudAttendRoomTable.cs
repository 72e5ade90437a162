/*
 * Adds the tbCloudAttendRoom table; FluentMigrator applies migrations in order of the attribute
 * number, so this one runs before the later ones here.
 */
using FluentMigrator;

namespace K12SmartLessonForPad.Forms.Migrations
{
  [Migration(201912101314, "云教室加入的课堂")]
  public class _201912101314_CreateCloudAttendRoomTable : Migration
  {
    public override void Down()
    {

    }

    public override void Up()
    {
      // Every column is required, and the three text columns hold at most 32 characters.
      Create.Table("tbCloudAttendRoom")
            .WithColumn("Id").AsInt64().PrimaryKey().Identity()
            .WithColumn("ClassRoomID").AsCustom("VARCHAR(32)").NotNullable()
            .WithColumn("ClassRoomName").AsCustom("VARCHAR(32)").NotNullable()
            .WithColumn("SchoolName").AsCustom("VARCHAR(32)").NotNullable()
            .WithColumn("IsSelf").AsBoolean().NotNullable()
            .WithColumn("DateAdded").AsDateTime().NotNullable()
            .WithColumn("DateUpdated").AsDateTime().NotNullable()
            ;
    }
  }
}
