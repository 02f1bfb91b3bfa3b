/*
 * Defines contracts for a database row object that can be saved, deleted, have its pending changes
 * rejected and be flagged as modified, with Modified and IsNew reporting its state. Extensions add
 * entering and leaving an edit mode, sbyte-valued edit-mode checks, reloading with a
 * version-change flag, and attaching a multi-row locker.
 */
using Accountant_Classes.Interface;
using DatabaseLibrary.Misc;
using System;

namespace DatabaseLibrary.Base {
    public interface IDatensatz : IDatabaseRow {
        void Save();
        void Delete();
        void Reject();
        void SetModified();

        [FenvitoNonSerialisable]
        bool Modified { get; }

        [FenvitoNonSerialisable]
        bool IsNew { get; }
    }

    public interface IDatensatzExt : IDatensatz, IDatabaseRow {
        void SetModifiedExt();
    }

    public interface ILockableDatensatz : IDatensatz, IDatabaseRow {
        bool QueryEditmode();
        void LeaveEditmode();

        bool Editiermodus { get; }
    }

    public interface ILockableDatensatz2 : ILockableDatensatz, IDatensatz, IDatabaseRow {
        sbyte CheckEditmode();
        sbyte CheckEditmode(int BelegID);
    }

    /// <summary>
    /// Extends ILockableDatensatz separately from ILockableDatensatz2, so a class may implement
    /// either one or both.
    /// </summary>
    public interface ILockableDatensatz3 : ILockableDatensatz, IDatensatz, IDatabaseRow {
        void Reload();
        void SetTempEditiermodus(bool Value);
        void SetTempEditiermodus(bool Value, int Version);

        bool VersionChanged { get; }
    }

    /// <summary>
    /// Unrelated to IDatensatz, so any class can expose its IMultiRowLocker through this getter and
    /// setter.
    /// </summary>
    public interface IMultiRowLockerSupport {
        IMultiRowLocker GetMultiRowLocker();
        void SetMultiRowLocker(IMultiRowLocker MRL);
    }
}
