/*
 * Runs the certificate update procedure in three ways and checks the table rows afterwards: on its
 * own context, on a caller's context, and submitted. For each test, the constructor points
 * GX_CONNECTION_DEFAULT at a new SQLite file, creates the table from the script copied beside the
 * tests, and inserts three rows. Rows reads them back in key order as a compact string for
 * comparison.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using GeneXus.Application;
using GeneXus.Data;
using GeneXus.Programs;
using Microsoft.Data.Sqlite;
using Xunit;

// One fresh SQLite file a test, with rows of two companies; tests of a class run one at a time.
public class ProcedureTests
{
    /// <summary>
    /// A Guid file name gives each test instance its own database, so no rows carry over between
    /// tests.
    /// </summary>
    private readonly string connection = "Data Source=" + Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db");

    public ProcedureTests()
    {
        Environment.SetEnvironmentVariable("GX_CONNECTION_DEFAULT", connection);
        Run(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "CertificadosElectronicos.sql")) +
            "INSERT INTO CertificadosElectronicos VALUES (1, 'AA', 0, 0), (1, 'BB', 0, 0), (2, 'AA', 0, 0);");
    }

    private string Run(string sql)
    {
        using var db = new SqliteConnection(connection);
        db.Open();
        using var command = db.CreateCommand();
        command.CommandText = sql;
        using var reader = command.ExecuteReader();
        string rows = "";
        while (reader.Read()) rows += $"{reader[0]}{reader[1]}{reader[2]}{reader[3]} ";
        return rows;
    }

    private string Rows() => Run("SELECT * FROM CertificadosElectronicos ORDER BY EmpresaId, CertificadoThumbPrint");

    [Fact]
    public void ExecuteOwnContextUpdatesOnlyThatCompanyAndThumbprint()
    {
        var start = DateTime.Now;
        new prcupdcertificadoelectronico().execute(1, "AA", 1, 1);
        // Only the row matching both company 1 and thumbprint AA gets 1 in its last two columns.
        Assert.Equal("1AA11 1BB00 2AA00 ", Rows());
        Assert.True(SmartCacheProvider.Updated["CertificadosElectronicos"] >= start);

        new prcupdcertificadoelectronico().execute(1, "ZZ", 1, 1);
        // A thumbprint with no row changes nothing and raises no error.
        Assert.Equal("1AA11 1BB00 2AA00 ", Rows());
    }

    [Fact]
    public void ExecuteCallersContextCommits()
    {
        var context = new GxContext();
        DataStoreUtil.LoadDataStores(context);
        new prcupdcertificadoelectronico(context).execute(2, "AA", 1, 0);
        // Rows opens its own connection, so it sees "2AA10" only if the update was committed.
        Assert.Equal("1AA00 1BB00 2AA10 ", Rows());
    }

    [Fact]
    public void ExecuteSubmitUpdatesTheCallersDatabaseSoonAfter()
    {
        var context = new GxContext();
        DataStoreUtil.LoadDataStores(context);
        // Once the caller's stores are loaded, the variable points at an in-memory database, so
        // the file changes only if the submitted run uses the caller's connection string.
        Environment.SetEnvironmentVariable("GX_CONNECTION_DEFAULT", "Data Source=:memory:");
        new prcupdcertificadoelectronico(context).executeSubmit(1, "BB", 1, 1);
        var clock = Stopwatch.StartNew();
        while (Rows() != "1AA00 1BB11 2AA00 " && clock.Elapsed.TotalSeconds < 10) Thread.Sleep(20);
        Assert.Equal("1AA00 1BB11 2AA00 ", Rows());
    }
}
