/*
 * Declares shared enumerations and internal interfaces for the namespace: permission levels, spam
 * and area states, mail and notification kinds, grid column identifiers, bug actions, event types
 * and edit modes, workflow choices, repository and icon kinds, and search, wiki and subscription
 * targets. Many enums give explicit numbers, and those must stay stable wherever values are stored
 * or compared as integers. The rest number implicitly from zero, so inserting a member shifts
 * every later value. There is no logic here; the closing interfaces only define contracts for
 * diffing, script serialization, permission checks and XML serialization.
 */
using System;
using System.Runtime.InteropServices;
using Wasabi.Runtime;
using ObdaLor;
using ObdaLor.DrataRa;
using ObdaLor.DrataRa.Database.Entity;
using ObdaLor.DrataRa.Plugins.Api;
using ObdaLor.DrataRa.Plugins.Entity;
using ObdaLor.DrataRa.Plugins.Interfaces;
using ObdaLor.DrataRa.UI.Dialog;

namespace ObdaLor.DrataRa
{
    /// <summary>
    /// Values rise in declaration order from Public at 0 to Administrator at 3, so comparing two
    /// levels as integers follows this listing.
    /// </summary>
    public enum PermissionLevel
    {
        Public = 0,
        Community = 1,
        Normal = 2,
        Administrator = 3
    }


    public enum SpamState
    {
        Spam = 0,
        Undecided = 1,
        NonSpam = 2
    }


    /// <summary>
    /// Spam is 3 here but 0 in SpamState, and Undecided is 2 here but 1 there, so a numeric cast
    /// between the two enums changes meaning; map them by name.
    /// </summary>
    public enum AreaType
    {
        Normal = 0,
        NotSpam = 1,
        Undecided = 2,
        Spam = 3
    }

    internal enum EmailBugNotification
    {
        NotifySubscribed = 0,
        NotifyNewbugPerson = 1,
        NotifyNewbug = 2,
        NotifyEdit = 3,
        NotifyAssigned = 4,
        NotifyClosed = 5,
        NotifyReopened = 6,
        NotifyReactivated = 7,
        NotifyResolved = 8,
        NotifyForwarded = 9,
        NotifyReplied = 10,
        NotifyEmailed = 11
    }


    internal enum MailType
    {
        Other = 0,
        AutoReply = 1,
        EventNotification = 2,
        EmailEvent = 3,
        BugSubmit = 4,
        Person = 5,
        Plugin = 6
    }


    internal enum ProjectExternalSubmitLevel
    {
        None = 0,
        Community = 1,
        Anonymous = 2
    }


    internal enum EventLogCode
    {
        Unknown = 0,
        RemotingTimeout = 1
    }

    internal enum FilterStatus
    {
        Dirty = 0,
        Saved = 1,
        ContentSaved = 2,
        Search = 3
    }


    public enum GridColumnType
    {
        /// <summary>
        /// None is -1, outside the run of column values that starts with Plugin at 0.
        /// </summary>
        None = -1,
        Plugin = 0,

        /// <summary>
        /// From here values are implicit: Category is 1, Title is 3 and CommunityOpenedBy is 33, so
        /// inserting a member anywhere but the end renumbers every member after it.
        /// </summary>
        Category,
        CaseNumber,
        Title,
        Status,
        AssignedTo,
        RemainingTime,
        Priority,
        Project,
        Area,
        Custom1,
        Custom2,
        Occurrences,
        Due,
        Correspondent,
        LastUpdated,
        FixFor,
        DateOpened,
        DateResolved,
        DateClosed,
        ElapsedTime,
        DateOpenedRev,
        OpenedBy,
        TitleComment,
        TitleEvent,
        ResolvedBy,
        EstimateCurrent,
        LastSeenByMe,
        EstimateOriginal,
        Favorite,
        ClosedBy,
        LastEditedBy,
        Tags,
        CommunityOpenedBy
    }

    /// <summary>
    /// BugAction starts with Create at 0 while BugEventType starts with Opened at 1, and the two
    /// lists differ in order and length, so neither is a numeric alias of the other.
    /// </summary>
    public enum BugAction
    {
        Create = 0,
        CreateFromEmail = 1,
        AutoSort = 2,
        Edit = 3,
        Assign = 4,
        Email = 5,
        EmailReply = 6,
        EmailForward = 7,
        EmailReceive = 8,
        Resolve = 9,
        ReleaseNote = 10,
        Reactivate = 11,
        Spam = 12,
        Close = 13,
        Reopen = 14,
        DeleteAttachment = 15
    }

    /// <summary>
    /// No member is 0, so a default-initialized BugEventType holds an unnamed value rather than any
    /// listed event.
    /// </summary>
    public enum BugEventType
    {
        Opened = 1,
        Edited = 2,
        Assigned = 3,
        Reactivated = 4,
        Reopened = 5,
        Closed = 6,
        Moved = 7,
        Unknown = 8,
        Replied = 9,
        Forwarded = 10,
        Received = 11,
        Sorted = 12,
        NotSorted = 13,
        Resolved = 14,
        Emailed = 15,
        AddedReleaseNote = 16,
        DeletedAttachment = 17
    }

    /// <summary>
    /// This is the enum used when saving plugin BugDisplay values
    /// to allow Bug.LoadPluginValues to know which part of
    /// BugEdit is being shown (view, edit, resolve, etc).
    /// </summary>
    public enum BugEditMode
    {
        View = 0,       // view bug
        Create = 1,     // create new bug
        Edit = 2,       // some sort of edit fields visible
        Assign = 3,     // assign field
        Resolve = 4,    // resolve field
        Reopen = 5,     // reopen field
        Reactivate = 6, // reactivate field
        Close = 7,      // close field
        Email = 8,      // email field
        EmailCreate = 9,   // create new bug via email
        EmailReply = 10,    // reply to bug via email
        EmailForward = 11,   // forward bug via email
    }


    public enum WorkflowAction
    {
        Edit,
        Reactivate,
        Reopen,
        Resolve
    }


    /// <summary>
    /// IxPersonAssignTo is implicitly 0, which makes it the default of an uninitialized field, and
    /// NoChange is 5.
    /// </summary>
    public enum WorkflowAssignTo
    {
        IxPersonAssignTo,
        PrimaryContact,
        Opener,
        Resolver,
        Closer,
        NoChange
    }

    [ExecuteAnywhere]
    public enum ACLSection
    {
        Project,
        Group,
        DiscussGroup,
        Mailbox,
        Wiki
    }

    public enum InfoBlockDisplay
    {
        Normal,
        Wide
    }

    /// <summary>
    /// Unknown at 0 is also the default of an uninitialized field; the named systems take explicit
    /// values 1 through 7.
    /// </summary>
    public enum RepositoryType
    {
        Unknown = 0,
        CVS = 1,
        SVN = 2,
        Perforce = 3,
        VSS = 4,
        Vault = 5,
        Mercurial = 6,
        TFS = 7
    }

    public enum CategoryIconType
    {
        None = 0,
        Bug = 1,
        Feature = 2,
        Inquiry = 3,
        ScheduleItem = 4,
        BugError = 5,
        Wrench = 6,
        Magnifier = 7,
        Key = 8,
        Error = 9
    }

    internal enum BugOutlineMode
    {
        Flat,
        Hierarchy
    }

    internal enum CacheClear
    {
        All,
        Personal,
        None
    }

    internal enum DocType
    {
        Text,
        Email,
        Discuss
    }

    public enum SearchType
    {
        Bug,
        WikiPage,
        DiscussTopic
    }

    public enum WikiViewType
    {
        PageCollection,
        Attribute
    }

    /// <summary>
    /// Implicit values run from Headline at 0 to WikiRootLink at 24; the comma after the last
    /// member is legal and adds no member.
    /// </summary>
    public enum TemplatePlaceholder
    {
        Headline,
        Body,
        Url,
        HomeUrl,
        HomeHeadline,
        Search,
        RecentUrl,
        LastModified,
        LastModifiedBy,
        RevisionNumber,
        SubscribeLink,
        SubscribeLinkTerse,
        RssLink,
        RssUrl,
        WikiName,
        WikiTagline,
        Tags,
        TagsVertical,
        IncomingLinks,
        OutgoingLinks,
        ArticleCommands,
        NewLink,        // For use with <NEWLINK />
        WikiPageCollectionLinks,
        WikiAttributeLinks,
        WikiRootLink,
    }

    [ExecuteAnywhere]
    public enum SubscriptionType
    {
        Bug,
        WikiPage,
        DiscussTopic
    }

    /// <summary>
    /// The key, revision index, revision number, body and primary text are settable, while the
    /// parent index, raw primary text and the added and removed tag arrays are read-only.
    /// </summary>
    internal interface IDiffable
    {
        bool fLoaded { get; set; }
        int ixParent { get; }
        int ixPrimary { get; set; }
        int ixRevision { get; set; }
        int nRevision { get; set; }
        string sBody { get; set; }
        string sPrimary { get; set; }
        string sPrimaryRaw { get; }
        string[] rgsTagsAdded { get; }
        string[] rgsTagsRemoved { get; }
        bool CanWrite();
        bool LoadByIx(int ix);
        string URL();
    }

    internal interface IJSSerializable
    {
        [Picture]
        void Serialize();
    }

    /// <summary>
    /// Reading and writing each get a parameterless check and a check for a given person index.
    /// </summary>
    internal interface IPermissionable
    {
        bool IsReadable();
        bool IsReadableByPerson(int ixPerson);
        bool IsWritable();
        bool IsWritableByPerson(int ixPerson);
    }

    internal interface IXmlSerializable
    {
        void XmlSerialize();
        [Picture]
        void XmlSerialize([Optional] string[] rgFieldNames);
    }
}
