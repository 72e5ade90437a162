/*
 * Stores one version record per client type (version, package name, course id and name, mandatory
 * flag, description) in an XML file and answers version events from the event bus. A query reads
 * every Client element into a dictionary keyed by client type. An upgrade reads the whole file,
 * replaces or appends the record for one client type, then rewrites the file through a temporary
 * copy. Parsing is lenient: a missing or unreadable field becomes an empty string or -1 rather
 * than failing the read.
 */
using K12SmartLessonForPad.Data.Contact.Common;
using K12SmartLessonForPad.Data.Contact.DbModels;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.Data.Platform;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Services.Immp;
using K12SmartLessonForPad.Services.Interfaces;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace K12SmartLessonForPad.Services.Immp
{
    public class StudentPadVersionConfigService:IStudentPadVersionService
    {
        /// <summary>
        /// Resolves to Config/Update.xml under the application base directory; WriteUpdateXml
        /// writes a sibling file with a .tmp suffix first.
        /// </summary>
        private string UpdateXmlFullname = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config", "Update.xml");
        private ILogService _logService;

        public StudentPadVersionConfigService()
        {
            _logService = new LogService();
        }

        /// <summary>
        /// Query returns the table read from the file. Upgrade uses the DicVersion entry keyed by
        /// the request's own ClientType, so the request must carry that entry. Any other control
        /// type, or a failed update, gives null.
        /// </summary>
        public StudentPadVersionInfo EventHandle(StudentPadVersionInfo studentPadVersion)
        {
            if (studentPadVersion.ControlType == ControlTypes.Query)
            {
                return GetVersion(studentPadVersion);
            }
            else if (studentPadVersion.ControlType == ControlTypes.Upgrade)
            {
                var model = studentPadVersion.DicVersion[(ClientTypes)studentPadVersion.ClientType];
                if (UpdateVersion(model.Version, model.ApkName, studentPadVersion.ClientType,model.course_id,model.course_name,model.mandatory,model.description))
                {
                    // On success the request object itself is returned with Result set, not a
                    // freshly read table.
                    studentPadVersion.Result = ResultType.Success;
                    return studentPadVersion;
                }
            }
            return null;
        }

        public StudentPadVersionInfo GetVersion(StudentPadVersionInfo requestModel)
        {
            try
            {
                var svm = new StudentPadVersionInfo();
                // IsShowUpdate passes from request to reply unchanged.
                svm.IsShowUpdate = requestModel.IsShowUpdate;
                var models = ReadUpdateXml();
                // A missing file, an Update root with no Client children, or an exception all end
                // in null rather than in an empty success reply.
                if (models.Count() > 0)
                {
                    svm.ControlType = ControlTypes.Query;
                    svm.Result = ResultType.Success;
                    foreach (var model in models)
                    {
                        // Indexer assignment means that when two Client elements share a
                        // ClientType, the later one in the file wins.
                        svm.DicVersion[(ClientTypes)model.ClientType] = new PadVersionDetailInfo
                        {
                            Version = model.PadVersion,
                            ApkName = model.ApkName,
                            course_id=model.course_id,
                            course_name=model.course_name,
                            mandatory=model.mandatory,
                            description=model.description
                        };
                    } 
                    return svm;
                }
            }
            catch (Exception ex)
            {
                _logService.WriteLog(typeof(StudentPadVersionConfigService), ex);
            }
            return null;
        }

        public bool UpdateVersion(string version, string apkName, int clientType,string courseId,string courseName,int mandatory,string description)
        {
            try
            {
                var models = ReadUpdateXml();
                // Only the first record with a matching client type is changed; any later
                // duplicates are written back as they were read.
                var model = models.FirstOrDefault(p => p.ClientType == clientType);
                if (model != null)
                {
                    model.PadVersion = version;
                    model.ApkName = apkName;
                    model.course_id = courseId;
                    model.course_name = courseName;
                    model.mandatory = mandatory;
                    model.description = description;
                }
                else
                {
                    model = new TbStudentPadVersion();
                   
                    model.PadVersion = version;
                    model.ApkName = apkName;
                    model.ClientType = clientType;
                    model.course_id = courseId;
                    model.course_name = courseName;
                    model.mandatory = mandatory;
                    model.description = description;
                    models.Add(model);
                }
                // The whole list is written back, so records for other client types are kept
                // exactly as they were read.
                WriteUpdateXml(models);
                return true;
            }
            catch (Exception ex)
            {
                // Exceptions from loading a malformed file or from creating the temporary file end
                // here and make the method return false.
                _logService.WriteLog(typeof(StudentPadVersionConfigService), ex);
                return false;
            }
        }

        /// <summary>
        /// Returns every Client record from the file in document order; a missing file gives an
        /// empty list, so the first upgrade creates the file with one record.
        /// </summary>
        public List<TbStudentPadVersion> ReadUpdateXml()
        {
            var result = new List<TbStudentPadVersion>();
            if (!File.Exists(UpdateXmlFullname))
            {
                return result;
            }
            var reader = XmlReader.Create(UpdateXmlFullname);
            var element = XElement.Load(reader);
            if (element == null)
            {
                reader.Close();
                return result;
            }
            try
            {
                // Only direct Client children of the root are read. Each field is found by element
                // name, so the order of fields inside a Client doesn't matter.
                element.Elements("Client").ToList()
                    .ForEach(p =>
                    {
                        var model = new TbStudentPadVersion();
                        model.PadVersion = _getString(p, "PadVersion");
                        model.ClientType = _getInt32(p, "ClientType");
                        model.ApkName = _getString(p, "ApkName");
                        model.course_id = _getString(p, "course_id");
                        model.course_name = _getString(p, "course_name");
                        model.mandatory = _getInt32(p, "mandatory");
                        model.description = _getString(p, "description");
                        result.Add(model);
                    });
            }
            catch (Exception)
            {

            }
            finally
            {
                reader.Close();
            }
            return result;
        }

        private string _getString(XElement element, string name)
        {
            try
            {
                // A missing child makes Element return null, and the resulting exception is turned
                // into an empty string.
                return element.Element(name).Value;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        private int _getInt32(XElement element, string name)
        {
            try
            {
                // A missing element, empty text or non-integer text such as "yes" makes the
                // conversion throw, so the field reads as -1.
                return Convert.ToInt32(element.Element(name).Value);
            }
            catch (Exception)
            {
                return -1;
            }
        }

        /// <summary>
        /// The content is written to a temporary file first and copied over the file only when
        /// it is whole, so a failed write leaves the old file as it was.
        /// </summary>
        public bool WriteUpdateXml(List<TbStudentPadVersion> list)
        {
            var xws = new XmlWriterSettings();
            // UTF-8 without a byte order mark, with indented output.
            xws.Encoding = new System.Text.UTF8Encoding(false);
            xws.Indent = true;
            var tempFullname = UpdateXmlFullname + ".tmp";
            var writer = XmlWriter.Create(tempFullname, xws);
            try
            {
                var element = CreateUpdateXml(list);
                writer.Flush();
                element.Save(writer);
                writer.Close();
                // Overwrite is allowed, so an existing Update.xml is replaced by the completed
                // temporary file.
                File.Copy(tempFullname, UpdateXmlFullname, true);
                return true;
            }
            catch (Exception ex)
            {
                _logService.WriteLog(typeof(StudentPadVersionConfigService), ex);
                return false;
            }
            finally
            {
                // The finally block closes the writer again so the temporary file is released even
                // when building or saving throws.
                writer.Close();
            }
        }

        private XElement CreateUpdateXml(List<TbStudentPadVersion> list)
        {
            var elements = new List<XElement>();
            list.ForEach(p =>
            {
                elements.Add(CreateUpdateSection(p.PadVersion, p.ClientType, p.ApkName, p.course_id, p.course_name, p.mandatory, p.description));
            });
            // The XElement copy constructor wraps the inner Update element. The result is a root
            // Update holding one Client per record in list order, and an empty list gives an empty
            // Update element.
            return new XElement(
                       new XElement("Update",
                       elements.ToArray()));
        }

        private XElement CreateUpdateSection(string padVersion, int clientType, string apkName, string courseId, string courseName, int mandatory, string description)
        {
            // Element names must match those read by ReadUpdateXml. A null string becomes an empty
            // element that reads back as an empty string. Integers are written as decimal text, so
            // mandatory 1 becomes <mandatory>1</mandatory> and reads back as 1.
            return new XElement(
                    new XElement("Client",
                        new XElement("PadVersion", padVersion),
                        new XElement("ClientType", clientType),
                        new XElement("ApkName", apkName),
                        new XElement("course_id", courseId),
                        new XElement("course_name", courseName),
                        new XElement("mandatory", mandatory),
                        new XElement("description", description)));
        }
    }
}
