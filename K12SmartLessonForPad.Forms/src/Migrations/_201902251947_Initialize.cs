/*
 * Removes seven tables when the migration runs upward, dropping each with raw SQL only after a
 * schema check finds it, so a database that lacks some or all of them passes without error.
 * FluentMigrator applies migrations in ascending version order, so this one, with a lower version
 * than the table-creating migration, clears these names before they are created again.
 */
using FluentMigrator;

namespace K12SmartLessonForPad.Forms.Migrations
{
    [Migration(201902251947, "清除旧表")]
    public class _201902251947_Initialize : Migration
    {
        public override void Up()
        {
            //课件资源表
            if (Schema.Table("tbCourseWareResource").Exists())
            {
                // The existence check guards the raw DROP, because a plain DROP TABLE fails on an
                // absent table; every table below repeats this pattern.
                Execute.Sql("DROP TABLE tbCourseWareResource;");
            }


            // 在班同学表
            if (Schema.Table("tbStudent").Exists())
            {
                Execute.Sql("DROP TABLE tbStudent;");
            }


            // 学生分组表
            if (Schema.Table("tbStudentGroup").Exists())
            {
                Execute.Sql("DROP TABLE tbStudentGroup;");
            }


            // 学生平板版本描述表
            if (Schema.Table("tbStudentPadVersion").Exists())
            {
                Execute.Sql("DROP TABLE tbStudentPadVersion;");
            }


            // 批量共摄分享表
            if (Schema.Table("tbStudentShare").Exists())
            {
                Execute.Sql("DROP TABLE tbStudentShare;");
            }


            // 在班老师表
            if (Schema.Table("tbTeacher").Exists())
            {
                Execute.Sql("DROP TABLE tbTeacher;");
            }


            // 更新URL记录表
            if (Schema.Table("tbUpdate").Exists())
            {
                Execute.Sql("DROP TABLE tbUpdate;");
            }
        }

        public override void Down()
        {
        }
    }
}
