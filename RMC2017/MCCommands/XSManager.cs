/*
 * Keeps two string values, a configuration path and the last report's XML, in Revit extensible
 * storage on the document's Project Information element. The constructor finds the schema by its
 * fixed GUID or builds it. When it builds the schema, it also attaches an entity whose fields are
 * empty strings. getFieldData and setFieldData each attach that blank entity in their own
 * transaction when the project has none yet, so a read can also change the document. If the schema
 * transaction cannot start, StartupError is set and both accessors return without touching the
 * document.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.UI;
using System;
using System.Linq;

namespace DORRENO.Revit.ModelChecker.MCCommands
{
    public class XSManager
    {
        /// <summary>
        /// Document wrapper used for every lookup and transaction; it is fixed at construction.
        /// </summary>
        private UIDocument revitDoc;
        /// <summary>
        /// Set only when initializeXS could not start its transaction to create the schema; _schema
        /// then stays null.
        /// </summary>
        private bool _startupError;
        private Schema _schema;

        public XSManager(UIDocument doc)
        {
            revitDoc = doc;
            // Runs in the constructor so _schema is ready before any field is read or written.
            initializeXS();
        }

        public bool StartupError
        {
            get { return _startupError; }
        }
                
        public Schema mySchema
        {
            get { return _schema; }
        }

        public string getFieldData(string fieldName)
        {
            // Returns an empty string rather than touching a schema that was never set up.
            if (StartupError) { return ""; }

            ProjectInfo pi = revitDoc.Document.ProjectInformation;
            Entity ent = pi.GetEntity(_schema);

            // An invalid entity means Project Information carries no data for this schema yet. A
            // blank one is attached and read back, so the result in that case is an empty string.
            if (!ent.IsValid()) //documents created in a version of the checker that did not support XS
            {
                using (Transaction trans = new Transaction(revitDoc.Document, "Set MC Extensible Storage"))
                {
                    trans.Start();
                    attachEntity();
                    trans.Commit();
                }
                ent = pi.GetEntity(_schema);
            }

            // The schema defines only the fields ConfigPath and LastReport, so fieldName should be
            // one of those.
            return ent.Get<string>(_schema.GetField(fieldName));
        }

        public bool setFieldData(string fieldName, string fieldValue)
        {
            if (StartupError) { return false; }

            // Any exception from the lookup, the attach step or the write is swallowed and
            // reported as false.
            try
            {
                ProjectInfo pi = revitDoc.Document.ProjectInformation;
                Entity ent = pi.GetEntity(_schema);

                if (!ent.IsValid()) //documents created in a version of the checker that did not support XS
                {
                    using (Transaction trans = new Transaction(revitDoc.Document, "Set MC Extensible Storage"))
                    {
                        trans.Start();
                        attachEntity();
                        trans.Commit();
                    }
                    ent = pi.GetEntity(_schema);
                }

                Field fld = _schema.GetField(fieldName);

                // The write runs in a second transaction, separate from the one that attaches a
                // blank entity.
                using (Transaction trans = new Transaction(revitDoc.Document, "Store MC Configuration Path"))
                {
                    trans.Start();

                    ent.Set<string>(fld, fieldValue);

                    // Changing the entity alone does not update the element, so the entity has to
                    // be set back on Project Information before the commit.
                    pi.SetEntity(ent);
                    trans.Commit();
                    return true;
                }
            }
            catch
            {
                return false;
            }
        }

        private void initializeXS()
        {
            // When a schema with this GUID is found, it is reused as is and no entity is attached
            // here; the field accessors attach one later when needed.
            Schema s = Schema.Lookup(new Guid("57b85df3-1346-4183-8d82-c0dc6d29f443"));

            if (s == null)
            {
                using (Transaction trans = new Transaction(revitDoc.Document, "Add MC Extensible Storage"))
                {
                    if (trans.Start() == TransactionStatus.Started)
                    {
                        SchemaBuilder sb = new SchemaBuilder(new Guid("57b85df3-1346-4183-8d82-c0dc6d29f443"));
                        // Read and write access are limited to the add-in whose id is set just
                        // below.
                        sb.SetReadAccessLevel(Autodesk.Revit.DB.ExtensibleStorage.AccessLevel.Application);
                        sb.SetWriteAccessLevel(Autodesk.Revit.DB.ExtensibleStorage.AccessLevel.Application);
                        sb.SetApplicationGUID(revitDoc.Application.ActiveAddInId.GetGUID());
                        sb.SetSchemaName("ModelChecker_XS");
                        sb.SetDocumentation("The extensible storage data related to the Revit Model Checker.");
                        sb.SetVendorId("ADSK");

                        FieldBuilder configPathField = sb.AddSimpleField("ConfigPath", typeof(string));
                        configPathField.SetDocumentation("The current path to the configuration file.");

                        FieldBuilder lastReportField = sb.AddSimpleField("LastReport", typeof(string));
                        lastReportField.SetDocumentation("The xml string giving data from the last report in this file");
                      
                        // Finish yields the schema that attachEntity needs. Attaching changes the
                        // element, so it must happen inside this same open transaction.
                        _schema = sb.Finish();
                        attachEntity();
                        trans.Commit();
                    }
                    else
                    { _startupError = true; }
                }
            }
            else
            { _schema = s; }
        }

        private void attachEntity()
        {
            // Both fields start as empty strings so that a read on a new project returns "". The
            // caller must already have a transaction open.
            Entity ent = new Entity(_schema);

            Field configPathField = _schema.GetField("ConfigPath");
            Field lastReportField = _schema.GetField("LastReport");

            ent.Set<string>(configPathField, "");
            ent.Set<string>(lastReportField, "");

            ProjectInfo pi = revitDoc.Document.ProjectInformation;
            pi.SetEntity(ent);
        }
    }
}
