/*
 * Stand-in for the native part of System.Data.SQLite 1.0.115.5 ("SQLite.Interop.dll"), which the
 * package ships for Windows, linux-x64 and osx-x64 only. It holds the *_interop helpers that the
 * managed provider calls, each handing the work to the system's SQLite (libsqlite3); the plain
 * sqlite3_* calls are mapped straight to libsqlite3 by System.Data.SQLite.dll.config.
 * Written from the managed declarations (UnsafeNativeMethods) that call it.
 */
#include <string.h>
#include <sqlite3.h>

#define TEXT_LEN(p, len) do { *(len) = (p) ? (int)strlen((const char *)(p)) : 0; } while (0)

/* last_rows_affected(): the rows that the last INSERT, UPDATE or DELETE changed; the SQL that the
 * Entity Framework provider writes for an update checks it. */
static void last_rows_affected(sqlite3_context *context, int argc, sqlite3_value **argv)
{
    (void)argc;
    (void)argv;
    sqlite3_result_int(context, sqlite3_changes(sqlite3_context_db_handle(context)));
}

int sqlite3_open_interop(const char *fileName, const char *vfsName, int flags, int extFuncs, sqlite3 **db)
{
    int rc = sqlite3_open_v2(fileName, db, flags, vfsName);
    if (rc == SQLITE_OK && extFuncs)
        rc = sqlite3_create_function(*db, "last_rows_affected", 0, SQLITE_UTF8, NULL, last_rows_affected, NULL, NULL);
    return rc;
}

int sqlite3_close_interop(sqlite3 *db)
{
    return sqlite3_close_v2(db);
}

int sqlite3_prepare_interop(sqlite3 *db, const char *sql, int nBytes, sqlite3_stmt **stmt, const char **remain, int *nRemain)
{
    int rc = sqlite3_prepare_v2(db, sql, nBytes, stmt, remain);
    *nRemain = *remain ? nBytes - (int)(*remain - sql) : 0;
    return rc;
}

int sqlite3_finalize_interop(sqlite3_stmt *stmt) { return sqlite3_finalize(stmt); }
int sqlite3_reset_interop(sqlite3_stmt *stmt) { return sqlite3_reset(stmt); }
int sqlite3_changes_interop(sqlite3 *db) { return sqlite3_changes(db); }
int sqlite3_backup_finish_interop(sqlite3_backup *backup) { return sqlite3_backup_finish(backup); }
int sqlite3_blob_close_interop(sqlite3_blob *blob) { return sqlite3_blob_close(blob); }
int sqlite3_malloc_size_interop(void *p) { return (int)sqlite3_msize(p); }

const char *sqlite3_errmsg_interop(sqlite3 *db, int *len)
{
    const char *p = sqlite3_errmsg(db);
    TEXT_LEN(p, len);
    return p;
}

const char *sqlite3_column_text_interop(sqlite3_stmt *stmt, int i, int *len)
{
    const char *p = (const char *)sqlite3_column_text(stmt, i);
    *len = sqlite3_column_bytes(stmt, i);
    return p;
}

const char *sqlite3_value_text_interop(sqlite3_value *v, int *len)
{
    const char *p = (const char *)sqlite3_value_text(v);
    *len = sqlite3_value_bytes(v);
    return p;
}

#define COLUMN_TEXT_INTEROP(name) \
    const char *sqlite3_##name##_interop(sqlite3_stmt *stmt, int i, int *len) \
    { \
        const char *p = sqlite3_##name(stmt, i); \
        TEXT_LEN(p, len); \
        return p; \
    }

COLUMN_TEXT_INTEROP(column_name)
COLUMN_TEXT_INTEROP(column_decltype)
COLUMN_TEXT_INTEROP(column_database_name)
COLUMN_TEXT_INTEROP(column_table_name)
COLUMN_TEXT_INTEROP(column_origin_name)

const char *sqlite3_bind_parameter_name_interop(sqlite3_stmt *stmt, int i, int *len)
{
    const char *p = sqlite3_bind_parameter_name(stmt, i);
    TEXT_LEN(p, len);
    return p;
}

int sqlite3_table_column_metadata_interop(sqlite3 *db, const char *dbName, const char *tblName, const char *colName,
    const char **dataType, const char **collSeq, int *notNull, int *primaryKey, int *autoInc, int *dtLen, int *csLen)
{
    int rc = sqlite3_table_column_metadata(db, dbName, tblName, colName, dataType, collSeq, notNull, primaryKey, autoInc);
    TEXT_LEN(*dataType, dtLen);
    TEXT_LEN(*collSeq, csLen);
    return rc;
}

const char *interop_libversion(void) { return sqlite3_libversion(); }
const char *interop_sourceid(void) { return sqlite3_sourceid(); }
int interop_compileoption_used(const char *name) { return sqlite3_compileoption_used(name); }
const char *interop_compileoption_get(int n) { return sqlite3_compileoption_get(n); }
