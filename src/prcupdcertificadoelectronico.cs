/*
 * Sets the CertificadoActivo and CertificadoEmpresa columns on CertificadosElectronicos rows that
 * match a company id and certificate thumbprint, using one parameterized UPDATE. execute runs the
 * update on the calling thread. executeSubmit copies the arguments into a new instance and runs it
 * on the thread pool. initialize must build the cursor provider before executePrivate runs. After
 * the update, the table is flagged as changed in the smart cache, the data stores are committed,
 * and connections close only when the instance owns its context.
 */
using System;
using System.Data;
using System.Threading;
using GeneXus.Application;
using GeneXus.Data;
using GeneXus.Data.NTier;
using GeneXus.Data.NTier.ADO;
using GeneXus.Procedure;
using GeneXus.Utils;

namespace GeneXus.Programs {
 public class prcupdcertificadoelectronico : GXProcedure {
  private short AV8CertificadoActivo;
  private short AV9CertificadoEmpresa;
  private long AV11EmpresaId;
  /// <summary>
  /// Null flag for CertificadoEmpresa, sent as parms[1]. When it is true, the second SQL parameter
  /// is bound as NULL. Nothing here assigns it, so it keeps its default of false and the passed
  /// value is used.
  /// </summary>
  private bool n488CertificadoEmpresa ;
  private string AV10CertificadoThumbPrint;
  private IGxDataStore dsDefault ;
  private IDataStoreProvider pr_default ;

  public prcupdcertificadoelectronico( )
  {
   context = new GxContext();
   DataStoreUtil.LoadDataStores( context);
   dsDefault = context.GetDataStore("Default");
   IsMain = true ;
   context.SetDefaultTheme("Classic");
  }

  /// <summary>
  /// Runs inside the caller's context, so IsMain is false and cleanup leaves the caller's
  /// connections open.
  /// </summary>
  public prcupdcertificadoelectronico( IGxContext context )
  {
   this.context = context;
   IsMain = false ;
   dsDefault = context.GetDataStore("Default");
  }

  public void release( )
  {
  }

  public void execute( long aP0_EmpresaId ,
                       string aP1_CertificadoThumbPrint ,
                       short aP2_CertificadoActivo ,
                       short aP3_CertificadoEmpresa )
  {
   this.AV11EmpresaId = aP0_EmpresaId;
   this.AV10CertificadoThumbPrint = aP1_CertificadoThumbPrint;
   this.AV8CertificadoActivo = aP2_CertificadoActivo;
   this.AV9CertificadoEmpresa = aP3_CertificadoEmpresa;
   initialize();
   executePrivate();
  }

  public void executeSubmit( long aP0_EmpresaId ,
                             string aP1_CertificadoThumbPrint ,
                             short aP2_CertificadoActivo ,
                             short aP3_CertificadoEmpresa )
  {
   prcupdcertificadoelectronico objprcupdcertificadoelectronico;
   objprcupdcertificadoelectronico = new prcupdcertificadoelectronico();
   objprcupdcertificadoelectronico.AV11EmpresaId = aP0_EmpresaId;
   objprcupdcertificadoelectronico.AV10CertificadoThumbPrint = aP1_CertificadoThumbPrint;
   objprcupdcertificadoelectronico.AV8CertificadoActivo = aP2_CertificadoActivo;
   objprcupdcertificadoelectronico.AV9CertificadoEmpresa = aP3_CertificadoEmpresa;
   // The new instance got its own context from the parameterless constructor, so the submitting
   // context's settings are copied onto it before initialize creates the cursor provider.
   objprcupdcertificadoelectronico.context.SetSubmitInitialConfig(context);
   objprcupdcertificadoelectronico.initialize();
   // Returns at once. Exceptions on the worker thread are logged by executePrivateCatch and then
   // rethrown there.
   ThreadPool.QueueUserWorkItem( new WaitCallback( executePrivateCatch ), objprcupdcertificadoelectronico);
  }

  private void executePrivateCatch( object stateInfo )
  {
   try
   {
    ((prcupdcertificadoelectronico)stateInfo).executePrivate();
   }
   catch ( Exception e )
   {
    GXUtil.SaveToEventLog("Design", e);
    throw e;
   }
  }

  private void executePrivate( )
  {
   /* Using cursor P008G2 */
   pr_default.execute(0, new Object[] {AV8CertificadoActivo, n488CertificadoEmpresa, AV9CertificadoEmpresa, AV11EmpresaId, AV10CertificadoThumbPrint});
   pr_default.close(0);
   // Marks the table as updated so that cached query results for it are not reused.
   dsDefault.SmartCacheProvider.SetUpdated("CertificadosElectronicos");
   /* End optimized UPDATE. */
   cleanup();
  }

  public void cleanup( )
  {
   this.context.CommitDataStores("prcUPDCertificadoElectronico");
   CloseOpenCursors();
   // Only an instance that created its own context in the parameterless constructor closes its
   // connections.
   if ( IsMain )
   {
    context.CloseConnections();
   }
   exitApplication();
  }

  protected void CloseOpenCursors( )
  {
  }

  public override void initialize( )
  {
   // pr_default stays null until this runs, so execute and executeSubmit both call initialize
   // before executePrivate.
   pr_default = new DataStoreProvider(context, new prcupdcertificadoelectronico__default(),
      new Object[][] {
          new Object[] {
         }
      }
   );
   /* GeneXus formulas. */
   context.Gx_err = 0;
  }
 }

 public class prcupdcertificadoelectronico__default : DataStoreHelperBase, IDataStoreHelper
 {
  private static CursorDef[] def;

  public ICursor[] getCursors( )
  {
   cursorDefinitions();
   return new Cursor[] {
    new UpdateCursor(def[0])
   };
  }

  private void cursorDefinitions( )
  {
   // The definitions are static, built on the first getCursors call and then shared by every
   // instance.
   if ( def == null )
   {
    Object[] prmP008G2;
    prmP008G2 = new Object[] {
    new Object[] {"@CertificadoActivo",SqlDbType.SmallInt,1,0} ,
    new Object[] {"@CertificadoEmpresa",SqlDbType.SmallInt,1,0} ,
    new Object[] {"@AV11EmpresaId",SqlDbType.Decimal,18,0} ,
    new Object[] {"@AV10CertificadoThumbPrint",SqlDbType.VarChar,200,0}
    };
    def= new CursorDef[] {
        new CursorDef("P008G2", "UPDATE [CertificadosElectronicos] SET [CertificadoActivo]=@CertificadoActivo, [CertificadoEmpresa]=@CertificadoEmpresa  WHERE [EmpresaId] = @AV11EmpresaId and [CertificadoThumbPrint] = @AV10CertificadoThumbPrint", GxErrorMask.GX_NOMASK | GxErrorMask.GX_MASKNOTFOUND,prmP008G2)
    };
   }
  }

  public void getResults( int cursor ,
                          IFieldGetter rslt ,
                          Object[] buf )
  {
  }

  public void setParameters( int cursor ,
                             IFieldSetter stmt ,
                             Object[] parms )
  {
   switch ( cursor )
   {
         // Example: parms {1, false, 2, 5L, "AB"} binds 1, 2, 5 and "AB" to parameters 1 to 4. If
         // parms[1] were true, parameter 2 would be NULL instead of 2.
         case 0 :
            stmt.SetParameter(1, (short)parms[0]);
            if ( (bool)parms[1] )
            {
               stmt.setNull( 2 , SqlDbType.SmallInt );
            }
            else
            {
               stmt.SetParameter(2, (short)parms[2]);
            }
            stmt.SetParameter(3, (long)parms[3]);
            stmt.SetParameter(4, (string)parms[4]);
            return;
   }
  }

  public prcupdcertificadoelectronico__default( )
  {
  }
 }
}
