// Stand-in for the GeneXus .NET runtime, which no registry here serves: only the members that the
// procedures call. Data stores run their SQL on SQLite through Microsoft.Data.Sqlite.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using Microsoft.Data.Sqlite;
using GeneXus.Data;
using GeneXus.Data.NTier.ADO;

namespace GeneXus.Application {
 public interface IGxContext {
  short Gx_err { get; set; }
  IGxDataStore GetDataStore( string name );
  void SetDefaultTheme( string theme );
  void SetSubmitInitialConfig( IGxContext context );
  void CommitDataStores( string name );
  void CloseConnections( );
 }

 public class GxContext : IGxContext {
  internal readonly Dictionary<string, GxDataStore> DataStores = new Dictionary<string, GxDataStore>();
  public short Gx_err { get; set; }

  public IGxDataStore GetDataStore( string name ) => DataStores[name];

  // A procedure shows nothing to theme.
  public void SetDefaultTheme( string theme ) { }

  // A submitted procedure works on the caller's databases.
  public void SetSubmitInitialConfig( IGxContext context )
  {
   foreach ( var store in ((GxContext)context).DataStores )
    DataStores[store.Key].ConnectionString = store.Value.ConnectionString;
  }

  public void CommitDataStores( string name )
  {
   foreach ( var store in DataStores.Values ) store.Commit();
  }

  public void CloseConnections( )
  {
   foreach ( var store in DataStores.Values ) store.Close();
  }
 }
}

namespace GeneXus.Procedure {
 using GeneXus.Application;

 public abstract class GXProcedure {
  protected IGxContext context;
  protected bool IsMain;

  public abstract void initialize( );

  // Does not end the process: a submitted procedure runs on its caller's thread pool.
  protected void exitApplication( ) { }
 }
}

namespace GeneXus.Utils {
 public static class GXUtil {
  public static void SaveToEventLog( string source, Exception e ) => Console.Error.WriteLine(source + ": " + e);
 }
}

namespace GeneXus.Data {
 using GeneXus.Application;

 public interface IGxDataStore {
  SmartCacheProvider SmartCacheProvider { get; }
 }

 // Tables changed, and when, shared by every data store of the process.
 public class SmartCacheProvider {
  public static readonly ConcurrentDictionary<string, DateTime> Updated = new ConcurrentDictionary<string, DateTime>();

  public void SetUpdated( string table ) => Updated[table] = DateTime.Now;
 }

 // Opens its connection and a transaction on first use.
 public class GxDataStore : IGxDataStore {
  internal string ConnectionString;
  private SqliteConnection connection;
  private SqliteTransaction transaction;
  public SmartCacheProvider SmartCacheProvider { get; } = new SmartCacheProvider();

  internal SqliteCommand CreateCommand( string sql )
  {
   if ( connection == null )
   {
    connection = new SqliteConnection(ConnectionString);
    connection.Open();
   }
   transaction ??= connection.BeginTransaction();
   var command = connection.CreateCommand();
   command.Transaction = transaction;
   command.CommandText = sql;
   return command;
  }

  internal void Commit( )
  {
   transaction?.Commit();
   transaction = null;
  }

  // What was not committed is lost.
  internal void Close( )
  {
   connection?.Dispose();
   connection = null;
   transaction = null;
  }
 }

 public static class DataStoreUtil {
  // GX_CONNECTION_DEFAULT holds the Default data store's connection string.
  public static void LoadDataStores( IGxContext context )
  {
   ((GxContext)context).DataStores["Default"] = new GxDataStore { ConnectionString = Environment.GetEnvironmentVariable("GX_CONNECTION_DEFAULT") };
  }
 }
}

namespace GeneXus.Data.NTier {
 using GeneXus.Application;

 public enum GxErrorMask { GX_NOMASK = 0, GX_MASKNOTFOUND = 1 }

 public interface ICursor { }
 public interface IFieldGetter { }

 public interface IFieldSetter {
  void SetParameter( int index, object value );
  void setNull( int index, SqlDbType type );
 }

 public interface IDataStoreHelper {
  ICursor[] getCursors( );
  void getResults( int cursor, IFieldGetter rslt, object[] buf );
  void setParameters( int cursor, IFieldSetter stmt, object[] parms );
 }

 public abstract class DataStoreHelperBase { }

 public interface IDataStoreProvider {
  void execute( int cursor, object[] parms );
  void close( int cursor );
 }

 // Runs the helper's cursors on the context's Default data store.
 public class DataStoreProvider( IGxContext context, IDataStoreHelper helper, object[][] buffers ) : IDataStoreProvider {
  private readonly ICursor[] cursors = helper.getCursors();

  public void execute( int cursor, object[] parms )
  {
   CursorDef def = ((Cursor)cursors[cursor]).Def;
   using var command = ((GxDataStore)context.GetDataStore("Default")).CreateCommand(def.Sql);
   helper.setParameters(cursor, new FieldSetter(command, def.Parameters), parms);
   // Not found is no error for an update: it changes no row.
   command.ExecuteNonQuery();
  }

  // An update cursor holds nothing open once executed.
  public void close( int cursor ) { }

  // Binds by position to the names that the cursor declares, 1 being the first.
  private class FieldSetter( SqliteCommand command, object[] parameters ) : IFieldSetter {
   public void SetParameter( int index, object value ) => command.Parameters.AddWithValue((string)((object[])parameters[index - 1])[0], value);

   public void setNull( int index, SqlDbType type ) => SetParameter(index, DBNull.Value);
  }
 }
}

namespace GeneXus.Data.NTier.ADO {
 using GeneXus.Data.NTier;

 public class CursorDef( string name, string sql, GxErrorMask mask, object[] parameters ) {
  internal readonly string Sql = sql;
  internal readonly object[] Parameters = parameters;
 }

 public abstract class Cursor( CursorDef def ) : ICursor {
  internal readonly CursorDef Def = def;
 }

 public class UpdateCursor( CursorDef def ) : Cursor(def) { }
}
