/*
 * Creates the TbWhitelist table, which keeps its data in one unbounded TEXT column named Content,
 * plus added and updated timestamps.
 */
using FluentMigrator;

namespace K12SmartLessonForPad.Forms.Migrations
{
  [Migration(202005061050, "白名单")]
  public class _202005061050_CreateWhiteListTable : Migration
  {
    public override void Down()
    {

    }
    public override void Up()
    {
      // The existence check lets Up run against a database that already has the table without
      // failing.
      if (!Schema.Table("TbWhitelist").Exists())
      {
        Create.Table("TbWhitelist")
              .WithColumn("Id").AsInt64().PrimaryKey().Identity()
              .WithColumn("Content").AsCustom("TEXT").NotNullable()
              .WithColumn("DateAdded").AsDateTime().NotNullable()
              .WithColumn("DateUpdated").AsDateTime().NotNullable();
      }
    }
  }
}
