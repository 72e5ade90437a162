/*
 * Creates TbCloudConfiguration with the same shape as TbWhitelist: an identity key, a required
 * TEXT Content column and two required timestamps.
 */
using FluentMigrator;

namespace K12SmartLessonForPad.Forms.Migrations
{
  [Migration(202005121050, "白名单")]
  public class _202005121050_CreateCloudConfigurationTable : Migration
  {
    public override void Down()
    {

    }
    public override void Up()
    {
      // Skipping creation when the table exists keeps Up from failing on databases that already
      // have it.
      if (!Schema.Table("TbCloudConfiguration").Exists())
      {
        Create.Table("TbCloudConfiguration")
              .WithColumn("Id").AsInt64().PrimaryKey().Identity()
              .WithColumn("Content").AsCustom("TEXT").NotNullable()
              .WithColumn("DateAdded").AsDateTime().NotNullable()
              .WithColumn("DateUpdated").AsDateTime().NotNullable();
      }
    }
  }
}
