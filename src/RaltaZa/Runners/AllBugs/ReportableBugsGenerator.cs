/*
 * Checks each bug work item against a fixed set of field rules. For every bug with at least one
 * failure, it builds a plain-text notice, looks up the creator's mail address, records a summary
 * entry and, if asked, mails the notice. GenerateReportableBugses drives the loop. ValidateFields
 * collects the failures, using ValidateWorkItemField for checks by field name. MailBuilder turns
 * the failures into the message body. Bugs that pass every check produce neither an entry nor a
 * mail.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.TeamFoundation.WorkItemTracking.Client;
using RaltaZa.Helpers;
using RaltaZa.Helpers.TeamFoundation;
using RaltaZa.Logging;

namespace RaltaZa.Runners.AllBugs
{
    public class ReportableBugsGenerator : IReportableBugsGenerator
    {
        /// <summary>
        /// Every notice uses this one subject line, whatever the bug or failure.
        /// </summary>
        private const string Subject = "TFS Validator alert";

        private readonly IEmailSender m_EmailSender;
        private readonly IGetTFsUserMailBlock m_GetTFsUserMailBlock;
        private readonly IRaltaZaLogger m_RaltaZaLogger;

        public ReportableBugsGenerator(IEmailSender emailSender, IGetTFsUserMailBlock getTFsUserMailBlock, IRaltaZaLogger raltaZaLogger)
        {
            m_EmailSender = emailSender;
            m_GetTFsUserMailBlock = getTFsUserMailBlock;
            m_RaltaZaLogger = raltaZaLogger;
        }

        /// <summary>
        /// Returns one entry per failing bug, in input order. The entry is added before any send is
        /// tried, so the list is the same whether sendEmail is true or false, and a send that
        /// throws is only logged. adminEmails is passed unchanged as the last SendEmail argument
        /// for every mail.
        /// </summary>
        public List<IReportableBugs> GenerateReportableBugses(List<WorkItem> allBugs, string adminEmails, bool sendEmail)
        {
            var reportableBugses = new List<IReportableBugs>();
            foreach (var bug in allBugs)
            {
                var failedList = ValidateFields(bug);
                // A bug with no failed checks is skipped entirely: no address lookup, no log line,
                // no entry.
                if (failedList.Count <= 0) continue;
                var mailBody = MailBuilder(bug, failedList);
                var email = m_GetTFsUserMailBlock.GetTfsUserEmail(bug.CreatedBy);

                // This is logged even when sendEmail is false, so the line does not show that a
                // mail went out.
                m_RaltaZaLogger.Info("Sending mail to: {0}", email);

                reportableBugses.Add(new ReportableBugs(bug.Id, bug.CreatedBy, failedList.Count));
                if (sendEmail)
                {
                    try
                    {
                        m_EmailSender.SendEmail(Subject, mailBody, email, false, null, adminEmails);
                    }
                    catch (Exception e)
                    {
                        m_RaltaZaLogger.Error("Error sending mail", e);
                    }
                }
            }
            return reportableBugses;
        }

        /// <summary>
        /// Each check is independent, so one bug can collect up to seven failures, listed in the
        /// order of these checks; that order is also their order in the mail. For example, a bug
        /// whose Area Path is "ValraLor" and which has no links yields two entries: area path
        /// first, then number of links.
        /// </summary>
        private static List<IFailedList> ValidateFields(WorkItem bug)
        {
            var failedList = new List<IFailedList>();
           
            if (bug.AreaPath == "ValraLor")
            {
                failedList.Add(new FailedList("Area Path", "ValraLor"));
            }
            if (bug.IterationPath == "ValraLor")
            {
                failedList.Add(new FailedList("Iteration Path", "ValraLor"));
            }
            if (bug.Links.Count == 0)
            {
                failedList.Add(new FailedList("Number of links", "0"));
            }
            if (ValidateWorkItemField(bug, "Responsible in QC", ""))
            {
                failedList.Add(new FailedList("PV Owner", "empty"));
            }
            if (ValidateWorkItemField(bug, "Assigned To", ""))
            {
                failedList.Add(new FailedList("Assigned To", "empty"));
            }
            if (ValidateWorkItemField(bug, "Priority", ""))
            {
                failedList.Add(new FailedList("Priority", "empty"));
            }
            if (ValidateWorkItemField(bug, "Team", "Unassigned"))
            {
                failedList.Add(new FailedList("Scrum Team", "Unassigned"));
            }
            return failedList;
        }

        /// <summary>
        /// True only when a field with exactly this name exists and its value equals the given
        /// string. A field that is absent, or whose value is null, does not match, because
        /// string.Equals(object) returns false for null.
        /// </summary>
        private static bool ValidateWorkItemField(WorkItem workitem, string fieldName, string value)
        {
            return (workitem.Fields.Cast<Field>().Any(field => (field.Name == fieldName) && value.Equals(field.Value)));
        }

        private static string MailBuilder(WorkItem bug, List<IFailedList> failedFields)
        {
            // Each failure becomes one tab-indented line built from its Field and DefualtValue, of
            // the form '<Field>' should not be '<DefualtValue>'.
            var failedText = failedFields.Aggregate(new StringBuilder(),
                (sb, field) => sb.AppendLine(string.Format("{0}'{1}' should not be '{2}'",'\t', field.Field, field.DefualtValue)));

            // The failure lines already end in line breaks, and AppendLine adds one more, so a
            // blank line follows the list. The work item link is built from the bug id.
            var stbForm = new StringBuilder()
                .AppendFormat("Hello {0}", bug.CreatedBy)
                .AppendLine()
                .AppendLine()
                .AppendFormat("Bug #{0} failed to pass TFS validator", bug.Id)
                .AppendLine()
                .AppendLine()
                .AppendFormat("Bug title is: {0}", bug.Title)
                .AppendLine()
                .AppendLine()
                .AppendLine("Validation Failed for fields:")
                .AppendLine(failedText.ToString())
                .AppendLine(string.Format("Link: http://tfs.example:8080/tfs/Torlato-Collection/ValraLor/_workitems#_a=edit&id={0}", bug.Id))
                .AppendLine()
                .AppendLine("Reminder: General WI: 80868- automation, 80864-lab")
                .AppendLine();
            return stbForm.ToString();
        }
    }
}
