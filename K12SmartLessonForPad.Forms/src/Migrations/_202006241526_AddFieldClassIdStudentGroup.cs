/*
 * Adds an optional ClassId column of at most 32 characters to tbStudentGroup; Nullable lets
 * existing rows stay valid without a value.
 */
using FluentMigrator;
using System;

namespace K12SmartLessonForPad.Forms.Migrations
{
  [Migration(202006241526, "添加分组班级")]
  public class _202006241526_AddFieldClassIdStudentGroup : Migration
  {
    public override void Down()
    {

    }
    public override void Up()
    {
      Alter.Table("tbStudentGroup").AddColumn("ClassId").AsString(32).Nullable();
    }
  }
}
