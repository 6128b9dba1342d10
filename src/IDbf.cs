/*
 * Record store contract: create a new DbfRecord, add one, and report the record type.
 */
using System;


public interface IDbf
{
    DbfRecord CreateNewRecord();
    void AddRecord(DbfRecord record);
    Type GetRecordType();
}
