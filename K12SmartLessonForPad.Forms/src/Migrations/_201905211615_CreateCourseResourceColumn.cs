/*
 * Schema migration, applied by FluentMigrator by its version number, that adds a Title text column
 * to tbCourseWareResource.
 */
using FluentMigrator;
using System;

namespace K12SmartLessonForPad.Forms.Migrations
{
    /// <summary>
    /// 创建Title字段
    /// </summary>
    [Migration(201905211615, "创建Title字段")]
    public class _201905211615_CreateCourseResourceColumn : Migration
    {
        public override void Down()
        {
        }

        public override void Up()
        {
            // Nullable, so existing rows keep null and need no backfill; values are capped at 256
            // characters.
            Alter.Table("tbCourseWareResource")
                .AddColumn("Title").AsString(256).Nullable();
        }
    }
}
