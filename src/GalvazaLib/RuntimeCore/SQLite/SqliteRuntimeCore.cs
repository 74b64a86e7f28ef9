/*
 * C runtime running SQL against a database file. rb_sqlite_exec opens, executes and closes,
 * returning the SQLite result code, SQLITE_OK on success. rb_sqlite_scalar returns the first
 * column of the first row as a 64-bit integer, or -1 when no row comes back. The header is
 * included with quotes, so a sqlite3.h beside the composed source can satisfy it.
 */
namespace RuntimeCore.SQLite
{
    class SqliteRuntimeCore() : CRuntimeCore(context => "#include \"sqlite3.h\"", """
static int rb_sqlite_exec(const char *path, const char *sql) {
    sqlite3 *database;
    int result = sqlite3_open(path, &database);
    if (result == SQLITE_OK) result = sqlite3_exec(database, sql, 0, 0, 0);
    sqlite3_close(database);
    return result;
}
static long long rb_sqlite_scalar(const char *path, const char *sql) {
    sqlite3 *database;
    sqlite3_stmt *statement = 0;
    sqlite3_open(path, &database);
    sqlite3_prepare_v2(database, sql, -1, &statement, 0);
    long long value = sqlite3_step(statement) == SQLITE_ROW ? sqlite3_column_int64(statement, 0) : -1;
    sqlite3_finalize(statement);
    sqlite3_close(database);
    return value;
}
""");
}
