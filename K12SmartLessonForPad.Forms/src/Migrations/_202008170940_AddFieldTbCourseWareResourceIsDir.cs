/*
 * Schema migration that adds a Boolean IsDir flag to tbCourseWareResource, applied after the Title
 * migration because its version number is higher.
 */
using FluentMigrator;
using System;

namespace K12SmartLessonForPad.Forms.Migrations
{
    /// <summary>
    /// 资源目录
    /// </summary>
    [Migration(202008170940, "资源目录")]
    public class _202008170940_AddFieldTbCourseWareResourceIsDir : Migration
    {
        public override void Down()
        {
        }

        public override void Up()
        {
            // Without the table, the step is skipped rather than failing.
            if (Schema.Table("tbCourseWareResource").Exists())
            {
                // Existing rows take the default false.
                Alter.Table("tbCourseWareResource")
                  .AddColumn("IsDir").AsBoolean().Nullable().WithDefaultValue(false);
            }
        }
    }
}
