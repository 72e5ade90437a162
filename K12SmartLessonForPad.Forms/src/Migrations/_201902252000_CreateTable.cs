/*
 * Builds the seven tables that the earlier migration drops, each through FluentMigrator's fluent
 * table builder, which the runner turns into CREATE TABLE statements when Up executes. Every table
 * gets an auto-incrementing 64-bit Id primary key. Most tables also carry DateAdded and
 * DateUpdated columns that may not be null, so inserts must supply both. Text columns use custom
 * VARCHAR sizes rather than the library's string type, so the length limits are set explicitly
 * here.
 */
using FluentMigrator;

namespace K12SmartLessonForPad.Forms.Migrations
{
    [Migration(201902252000, "创建数据表")]
    public class _201902252000_CreateTable: Migration
    {
        public override void Up()
        {
            // FullName is capped at 255 characters, one fewer than the FullName column of
            // tbStudentShare.
            Create.Table("tbCourseWareResource")
                .WithColumn("Id").AsInt64().PrimaryKey().Identity()
                .WithColumn("FullName").AsCustom("VARCHAR(255)").NotNullable()
                .WithColumn("TeacherId").AsCustom("VARCHAR(32)").NotNullable()
                .WithColumn("DateAdded").AsDateTime().NotNullable()
                .WithColumn("DateUpdated").AsDateTime().NotNullable();

            // StudentKid and TeacherKid may be null, so a row needs only a name, a class number
            // and the two timestamps.
            Create.Table("tbStudent")
                .WithColumn("Id").AsInt64().PrimaryKey().Identity()
                .WithColumn("StudentKid").AsCustom("VARCHAR(32)").Nullable()
                .WithColumn("StudentName").AsCustom("VARCHAR(50)").NotNullable()
                .WithColumn("TeacherKid").AsCustom("VARCHAR(32)").Nullable()
                .WithColumn("ClassId").AsInt32().NotNullable()
                .WithColumn("DateAdded").AsDateTime().NotNullable()
                .WithColumn("DateUpdated").AsDateTime().NotNullable();

            // Information is declared without Nullable or NotNullable, so its null rule is left to
            // the defaults of FluentMigrator and the database.
            Create.Table("tbStudentGroup")
                .WithColumn("Id").AsInt64().PrimaryKey().Identity()
                .WithColumn("Kid").AsCustom("VARCHAR(32)").NotNullable()
                .WithColumn("Information").AsCustom("TEXT")
                .WithColumn("DateAdded").AsDateTime().NotNullable()
                .WithColumn("DateUpdated").AsDateTime().NotNullable();

            // course_id and course_name keep their lower-case underscored names, which queries
            // must use as written; they are the only nullable columns in this table.
            Create.Table("tbStudentPadVersion")
                .WithColumn("Id").AsInt64().PrimaryKey().Identity()
                .WithColumn("PadVersion").AsCustom("VARCHAR(32)").NotNullable()
                .WithColumn("ClientType").AsInt32().NotNullable()
                .WithColumn("ApkName").AsCustom("VARCHAR(50)").NotNullable()
                .WithColumn("course_id").AsCustom("VARCHAR(64)").Nullable()
                .WithColumn("course_name").AsCustom("VARCHAR(64)").Nullable()
                .WithColumn("DateAdded").AsDateTime().NotNullable()
                .WithColumn("DateUpdated").AsDateTime().NotNullable();

            // BatchShareTimestamp is a 64-bit integer, not a DateTime, so its unit comes from the
            // code that writes it.
            Create.Table("tbStudentShare")
                .WithColumn("Id").AsInt64().PrimaryKey().Identity()
                .WithColumn("Kid").AsCustom("VARCHAR(32)").NotNullable()
                .WithColumn("FullName").AsCustom("VARCHAR(256)").NotNullable()
                .WithColumn("TeacherId").AsCustom("VARCHAR(32)").NotNullable()
                .WithColumn("BatchShareTimestamp").AsInt64().NotNullable()
                .WithColumn("ClassId").AsInt32().NotNullable()
                .WithColumn("DateAdded").AsDateTime().NotNullable()
                .WithColumn("DateUpdated").AsDateTime().NotNullable();

            Create.Table("tbTeacher")
                .WithColumn("Id").AsInt64().PrimaryKey().Identity()
                .WithColumn("Kid").AsCustom("VARCHAR(32)").NotNullable()
                .WithColumn("TeacherName").AsCustom("VARCHAR(32)").Nullable()
                .WithColumn("ClassName").AsCustom("VARCHAR(100)").Nullable()
                .WithColumn("ClassId").AsInt32().NotNullable()
                .WithColumn("DateAdded").AsDateTime().NotNullable()
                .WithColumn("DateUpdated").AsDateTime().NotNullable();

            // This table has no DateAdded or DateUpdated pair; UpdateTime is its only time column,
            // and Version and Url are both limited to 128 characters.
            Create.Table("tbUpdate")
                .WithColumn("Id").AsInt64().PrimaryKey().Identity()
                .WithColumn("Version").AsCustom("VARCHAR(128)").NotNullable()
                .WithColumn("Url").AsCustom("VARCHAR(128)").NotNullable()
                .WithColumn("UpdateTime").AsDateTime().NotNullable();
        }

        public override void Down()
        {
        }
    }
}
