/*
 * Entity Framework 6 context over the pad lesson tables, one DbSet per entity class, adding fluent
 * configurations found by reflection when the model is built.
 */
using K12SmartLessonForPad.Data.Contact.DbModels;
using System;
using System.Data.Entity;
using System.Data.Entity.ModelConfiguration;
using System.Linq;
using System.Reflection;

namespace K12SmartLessonForPad.Data.Contact
{
    public class SmartLessonForPadDbContext : DbContext
    {
        /// <summary>
        /// EF looks this name up as a connection string in the application config, otherwise uses
        /// it as the database name.
        /// </summary>
        public SmartLessonForPadDbContext()
            : base("SmartLessonForPadDbContext")
        {
        }

        public virtual DbSet<TbTeacher> tbTeachers { get; set; }
        public virtual DbSet<TbStudent> tbStudents { get; set; }
        public virtual DbSet<TbStudentPadVersion> tbStudentPadVersions { get; set; }
        public virtual DbSet<TbCourseWareResource> tbCourseWareResource { get; set; }
        public virtual DbSet<TbStudentGroup> tbStudentGroups { get; set; }
        public virtual DbSet<TbStudentShare> tbStudentShare { get; set; }
        public virtual DbSet<TbCloudAttendRoom> tbCloudAttendRoom { get; set; }
        public virtual DbSet<TbWhitelist> tbWhitelist { get; set; }
        public virtual DbSet<TbCloudConfiguration> tbCloudConfiguration { get; set; }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // Picks each type in this assembly whose direct base is EntityTypeConfiguration<T>;
            // indirect subclasses and types outside any namespace are skipped.
            foreach (var type in Assembly.GetExecutingAssembly()
                                         .GetTypes()
                                         .Where(type => !String.IsNullOrEmpty(type.Namespace))
                                         .Where(type => type.BaseType != null && type.BaseType.IsGenericType
                                             && type.BaseType.GetGenericTypeDefinition() == typeof(EntityTypeConfiguration<>)))
            {
                // Needs a public parameterless constructor; dynamic lets the runtime choose the
                // generic Configurations.Add overload for the concrete entity type.
                dynamic configurationInstance = Activator.CreateInstance(type);
                modelBuilder.Configurations.Add(configurationInstance);
            }
            base.OnModelCreating(modelBuilder);
        }

        /// <summary>
        /// Returns a fresh context that the caller owns and must dispose.
        /// </summary>
        public static SmartLessonForPadDbContext Create()
        {
            return new SmartLessonForPadDbContext();
        }
    }
}
