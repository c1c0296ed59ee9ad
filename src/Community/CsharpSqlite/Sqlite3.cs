using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using u8 = System.Byte;
using u16 = System.UInt16;
using u32 = System.UInt32;
using u64 = System.UInt64;
using i16 = System.Int16;
using i64 = System.Int64;
using Bitmask = System.UInt64;

namespace Community.CsharpSqlite
{
  using sqlite3_value = Sqlite3.Mem;
  public partial class Sqlite3
  {
#region Struct, Enum, Delegate
    /// <summary>
    /// One condition of a WHERE clause. iParent is an index into pWC.a, so it only has meaning
    /// while the term stays in that clause.
    /// </summary>
    public class WhereTerm
    {
      public Expr pExpr;             /* Pointer to the subexpression that is this term */
      public int iParent;            /* Disable pWC->a[iParent] when this term disabled */
      public int leftCursor;         /* Cursor number of X in "X <op> <expr>" */
      /// <summary>
      /// These are three separate fields, so a term can still hold values in the ones its eOperator
      /// does not select.
      /// </summary>
      public class _u
      {
        public int leftColumn;       /* Column number of X in "X <op> <expr>" */
        public WhereOrInfo pOrInfo;  /* Extra information if eOperator==WO_OR */
        public WhereAndInfo pAndInfo;/* Extra information if eOperator==WO_AND */
      }
      /// <summary>
      /// Created together with the term, so u is never null and its fields can be set right away.
      /// </summary>
      public _u u = new _u();
      public ushort eOperator;       /* A WO_xx value describing <op> */
      public byte wtFlags;           /* TERM_xxx bit flags.  See below */
      public byte nChild;            /* Number of children that must disable us */
      public WhereClause pWC;        /* The clause this term is part of */
      /// <summary>
      /// Bits follow the cursor-to-bit mapping in pWC.pMaskSet, not raw cursor numbers. A cursor
      /// mapped to bit 3 sets 1&lt;&lt;3 = 8.
      /// </summary>
      public Bitmask prereqRight;    /* Bitmask of tables used by pExpr->pRight */
      public Bitmask prereqAll;      /* Bitmask of tables referenced by pExpr */
    }
    /// <summary>
    /// Holds the terms of one WHERE clause or subclause. WhereOrInfo and WhereAndInfo each own one.
    /// </summary>
    public class WhereClause
    {
      public Parse pParse;           /* The parser context */
      public WhereMaskSet pMaskSet;  /* Mapping of table cursor numbers to bitmasks */
      public Bitmask vmask;           /* Bitmask identifying virtual table cursors */
      public u8 op;                  /* Split operator.  TK_AND or TK_OR */
      public int nTerm;              /* Number of terms */
      public int nSlot;              /* Number of entries in a[] */
      public WhereTerm[] a;          /* Each a[] describes a term of the WHERE cluase */

      /// <summary>
      /// Starts as 8 null slots that are filled as terms are added.
      /// </summary>
      public WhereTerm[] aStatic = new WhereTerm[8];   /* Initial static space for a[] */
      /// <summary>
      /// a, aStatic and pMaskSet must be non-null here, or the Clone and CopyTo calls throw. vmask
      /// is not copied, so wc keeps its own value.
      /// </summary>
      public void CopyTo( WhereClause wc )
      {
        wc.pParse = pParse;
        // A new mask set is built before copying, so the two clauses never share mapping state.
        wc.pMaskSet = new WhereMaskSet();
        pMaskSet.CopyTo( wc.pMaskSet );
        wc.op = op;
        wc.nTerm = nTerm;
        wc.nSlot = nSlot;
        // Shallow clone: the array is new but the WhereTerm objects are the same, so a change to a
        // term through the copy also shows here.
        wc.a = (WhereTerm[])a.Clone();
        wc.aStatic = (WhereTerm[])aStatic.Clone();
      }
    }

    /// <summary>
    /// The subclause is created up front, so wc is never null after construction.
    /// </summary>
    public class WhereOrInfo
    {
      public Bitmask indexable;
      public WhereClause wc = new WhereClause();
    }
    /// <summary>
    /// wc is created with the object and is never null after construction.
    /// </summary>
    public class WhereAndInfo
    {
      public WhereClause wc = new WhereClause();
    }

    /*
    ** An instance of the following structure keeps track of a mapping
    ** between VDBE cursor numbers and bits of the bitmasks in WhereTerm.
    **
    ** The VDBE cursor numbers are small integers contained in
    ** SrcList_item.iCursor and Expr.iTable fields.  For any given WHERE 
    ** clause, the cursor numbers might not begin with 0 and they might
    ** contain gaps in the numbering sequence.  But we want to make maximum
    ** use of the bits in our bitmasks.  This structure provides a mapping
    ** from the sparse cursor numbers into consecutive integers beginning
    ** with 0.
    **
    ** If WhereMaskSet.ix[A]==B it means that The A-th bit of a Bitmask
    ** corresponds VDBE cursor number B.  The A-th bit of a bitmask is 1<<A.
    **
    ** For example, if the WHERE clause expression used these VDBE
    ** cursors:  4, 5, 8, 29, 57, 73.  Then the  WhereMaskSet structure
    ** would map those cursor numbers into bits 0 through 5.
    **
    ** Note that the mapping is not necessarily ordered.  In the example
    ** above, the mapping might go like this:  4->3, 5->1, 8->2, 29->0,
    ** 57->5, 73->4.  Or one of 719 other combinations might be used. It
    ** does not really matter.  What is important is that sparse cursor
    ** numbers all get mapped into bit numbers that begin with 0 and contain
    ** no gaps.
    */
    public class WhereMaskSet
    {
      /// <summary>
      /// Only ix[0] to ix[n-1] are assigned. ix has 64 slots to match the 64 bits of Bitmask, so a
      /// 65th mapping would index past the array.
      /// </summary>
      public int n;                        /* Number of assigned cursor values */
      public int[] ix = new int[64];       /* Cursor assigned to each bit */
      /// <summary>
      /// ix is cloned, so mappings added to the copy do not show up in this set.
      /// </summary>
      public void CopyTo( WhereMaskSet wms )
      {
        wms.n = n;
        wms.ix = (int[])ix.Clone();
      }
    }

    /// <summary>
    /// One candidate plan with its cost. used records which cursors that plan touches.
    /// </summary>
    public class WhereCost
    {
      public WherePlan plan = new WherePlan();   /* The lookup strategy */
      public double rCost;                       /* Overall cost of pursuing this search strategy */
      public Bitmask used;                        /* Bitmask of cursors used by this plan */
      /// <summary>
      /// Resets in place. plan keeps the same object, so any holder of it sees the cleared values.
      /// </summary>
      public void Clear()
      {
        plan.Clear();
        rCost = 0;
        used = 0;
      }
    }
    public struct AttachKey
    {
      public int type;
      public Token key;
    }
    /// <summary>
    /// A 64-bit value split in halves: (high &lt;&lt; 32) | low. High 1 and low 5 give 4294967301.
    /// </summary>
    public struct FILETIME
    {
      public uint dwLowDateTime;
      public uint dwHighDateTime;
    }
    /// <summary>
    /// The keyword is kept as a Token, not as a numeric operator code.
    /// </summary>
    public struct LikeOp
    {
      public Token eOperator;      /* "like" or "glob" or "regexp" */
      public bool not;             /* True if the not keyword is present */
    }
    /// <summary>
    /// Both fields null means the statement gave neither LIMIT nor OFFSET.
    /// </summary>
    public struct LimitVal
    {
      public Expr pLimit;          /* The LIMIT expression.  NULL if there is no limit */
      public Expr pOffset;         /* The OFFSET expression.  NULL if there is none */
    }
    public struct TrigEvent { public int a; public IdList b; }
    public struct analysisInfo
    {
      public sqlite3 db;
      public string zDatabase;
    }

    /* Virtual table methods */
    public delegate int dmxBegin( sqlite3_vtab pVTab );
    /// <summary>
    /// These take single values. The module methods further down take argument arrays and return
    /// tables, cursors and rowids through out parameters.
    /// </summary>
    public delegate int dmxBestIndex( sqlite3_vtab pVTab, ref sqlite3_index_info pIndexInfo );
    public delegate int dmxClose( sqlite3_vtab_cursor pCursor );
    public delegate int dmxColumn( sqlite3_vtab_cursor pCursor, sqlite3_context ctx, int i3 );
    public delegate int dmxCommit( sqlite3_vtab pVTab );
    public delegate int dmxConnect( sqlite3 db, object pAux, int argc, string p4, object argv, sqlite3_vtab ppVTab, char p7 );
    public delegate int dmxCreate( sqlite3 db, object pAux, int argc, string p4, object argv, sqlite3_vtab ppVTab, char p7 );
    public delegate int dmxDestroy( sqlite3_vtab pVTab );
    public delegate int dmxDisconnect( sqlite3_vtab pVTab );
    public delegate int dmxEof( sqlite3_vtab_cursor pCursor );
    public delegate int dmxFilter( sqlite3_vtab_cursor pCursor, int idmxNum, string idmxStr, int argc, sqlite3_value argv );
    public delegate int dmxFindFunction( sqlite3_vtab pVtab, int nArg, string zName );
    public delegate int dmxNext( sqlite3_vtab_cursor pCursor );
    public delegate int dmxOpen( sqlite3_vtab pVTab, sqlite3_vtab_cursor ppCursor );
    public delegate int dmxRename( sqlite3_vtab pVtab, string zNew );
    public delegate int dmxRollback( sqlite3_vtab pVTab );
    public delegate int dmxRowid( sqlite3_vtab_cursor pCursor, i64 pRowid );
    public delegate int dmxSync( sqlite3_vtab pVTab );
    public delegate int dmxUpdate( sqlite3_vtab pVTab, int i2, sqlite3_value sv3, i64 v4 );

    /* General callbacks */
    public delegate int dxAccess( sqlite3_vfs vfs, string zName, int flags, out int pResOut );
    public delegate void dxAuth( object pAuthArg, int b, string c, string d, string e, string f );
    public delegate int dxBusy( object pBtShared, int iValue );
    public delegate int dxBusyHandler( object pBusyHandlerArg );
    public delegate int dxCallback( object pCallbackArg, i64 argc, object p2, object p3 );
    /// <summary>
    /// The result comes back through pRes, not through the return value.
    /// </summary>
    public delegate int dxCheckReservedLock( sqlite3_file File_ID, ref int pRes );
    public delegate int dxClose( sqlite3_file File_ID );
    public delegate byte[] dxCodec( codec_ctx pCodec, byte[] D, uint pageNumber, int X );
    public delegate void dxCodecFree( ref codec_ctx pCodec );
    public delegate void dxCodecSizeChng( codec_ctx pCodec, int pageSize, i16 nReserve );
    public delegate void dxCollNeeded( object pCollNeededArg, sqlite3 db, int eTextRep, string collationName );
    public delegate string dxColname( sqlite3_value pVal );
    public delegate object dxColumn( Vdbe pStmt, int i );
    public delegate int dxColumn_I( Vdbe pStmt, int i );
    public delegate int dxCommitCallback( object pCommitArg );
    public delegate int dxCompare( object pCompareArg, int size1, string Key1, int size2, string Key2 );
    public delegate bool dxCompare4( string Key1, int size1, string Key2, int size2 );
    public delegate int dxCurrentTime( sqlite3_vfs vfs, ref double currenttime );
    public delegate int dxCurrentTimeInt64( sqlite3_vfs pVfs, ref i64 pTime );
    public delegate void dxDel( ref string pDelArg );
    public delegate void dxDelCollSeq( ref object pDelArg );
    public delegate int dxDelete( sqlite3_vfs vfs, string zName, int syncDir );
    public delegate void dxDestroy( ref PgHdr pDestroyArg );
    public delegate void dxDestructor( PgHdr dbPage );
    public delegate int dxDeviceCharacteristics( sqlite3_file File_ID );
    public delegate int dxDlClose( sqlite3_vfs vfs, IntPtr data );
    public delegate int dxDlError( sqlite3_vfs vfs, int nByte, string zErrMsg );
    public delegate IntPtr dxDlOpen( sqlite3_vfs vfs, string zFilename );
    public delegate IntPtr dxDlSym( sqlite3_vfs vfs, IntPtr data, string zSymbol );
    public delegate int dxExprCallback( Walker W, ref Expr E );
    public delegate int dxExprTreeFunction( ref int pArg, Expr pExpr );
    public delegate int dxExprTreeFunction_NC( NameContext pArg, ref Expr pExpr );
    public delegate int dxExprTreeFunction_OBJ( object pArg, Expr pExpr );
    public delegate void dxFDestroy( object pArg );
    public delegate int dxFileControl( sqlite3_file File_ID, int op, ref i64 pArgs );
    /// <summary>
    /// The size comes back through the ref parameter.
    /// </summary>
    public delegate int dxFileSize( sqlite3_file File_ID, ref i64 size );
    public delegate void dxFinal( sqlite3_context ctx );
    public delegate void dxFree( ref byte[] pOld );
    public delegate void dxFreeAux( object pAuxArg );
    public delegate void dxFreeInt( ref int[] pOld );
    public delegate void dxFreeMem( ref Mem pOld );
    public delegate void dxFreeSchema( Schema schema );
    /// <summary>
    /// The path is written into zOut, a StringBuilder the caller supplies.
    /// </summary>
    public delegate int dxFullPathname( sqlite3_vfs vfs, string zName, int nOut, StringBuilder zOut );
    /// <summary>
    /// dxFunc and dxStep have the same shape, so any method that fits one also fits the other.
    /// </summary>
    public delegate void dxFunc( sqlite3_context ctx, int intValue, sqlite3_value[] value );
    public delegate int dxFuncBtree( Btree p );
    public delegate int dxGetLastError( sqlite3_vfs pVfs, int nBuf, ref string zBuf );
    public delegate int dxGetSystemCall( sqlite3_vfs pVfs, string zName, i64 sqlite3_syscall_ptr );
    public delegate int dxInit( sqlite3 db, ref string zMessage, sqlite3_api_routines sar );
    public delegate void dxIter( PgHdr p );
    public delegate int dxLock( sqlite3_file File_ID, int locktype );
    public delegate void dxLog( object pLogArg, int i, string msg );
    public delegate void dxLogcallback( object pCallbackArg, int argc, string p2 );
    public delegate byte[] dxMalloc( int nSize );
    public delegate int[] dxMallocInt( int nSize );
    public delegate Mem dxMallocMem( Mem pMem );
    public delegate int dxMemInit( object o );
    public delegate void dxMemShutdown( object o );

    /* Mutex methods */
    public delegate sqlite3_mutex dxMutexAlloc( int iNumber );
    /// <summary>
    /// Enter, Leave, Free and the two Held checks all act on a mutex that dxMutexAlloc returned.
    /// </summary>
    public delegate int dxMutexEnd();
    public delegate void dxMutexEnter( sqlite3_mutex sm );
    public delegate void dxMutexFree( sqlite3_mutex sm );
    public delegate bool dxMutexHeld( sqlite3_mutex sm );
    public delegate int dxMutexInit();
    public delegate void dxMutexLeave( sqlite3_mutex sm );
    public delegate bool dxMutexNotheld( sqlite3_mutex sm );
    public delegate int dxMutexTry( sqlite3_mutex sm );

    public delegate int dxNextSystemCall( sqlite3_vfs pVfs, string zName, i64 sqlite3_syscall_ptr );
    public delegate int dxOpen( sqlite3_vfs vfs, string zName, sqlite3_file db, int flags, out int pOutFlags );

    /* Page cache methods */
    public delegate void dxPC_Cachesize( PCache1 pCache, int nCachesize );
    /// <summary>
    /// Pages are keyed by u32 page numbers. Rekey takes the page together with its old and new key.
    /// </summary>
    public delegate PCache1 dxPC_Create( int szPage, bool bPurgeable );
    /// <summary>
    /// The cache is passed by ref so the callee can clear the caller's reference.
    /// </summary>
    public delegate void dxPC_Destroy( ref PCache1 pCache );
    public delegate PgHdr dxPC_Fetch( PCache1 pCache, u32 key, int createFlag );
    public delegate int dxPC_Init( object NotUsed );
    public delegate int dxPC_Pagecount( PCache1 pCache );
    public delegate void dxPC_Rekey( PCache1 pCache, PgHdr p2, u32 oldKey, u32 newKey );
    public delegate void dxPC_Shutdown( object NotUsed );
    public delegate void dxPC_Truncate( PCache1 pCache, u32 iLimit );
    public delegate void dxPC_Unpin( PCache1 pCache, PgHdr p2, bool discard );

    public delegate void dxProfile( object pProfileArg, string msg, i64 time );
    public delegate int dxProgress( object pProgressArg );
    public delegate int dxRandomness( sqlite3_vfs vfs, int nByte, byte[] buffer );
    /// <summary>
    /// dxRead and dxWrite have the same shape. The offset is i64, so positions past 2 GB can be
    /// addressed.
    /// </summary>
    public delegate int dxRead( sqlite3_file File_ID, byte[] buffer, int amount, i64 offset );
    public delegate byte[] dxRealloc( byte[] pOld, int nSize );
    public delegate void dxReiniter( PgHdr dbPage );
    public delegate void dxRollbackCallback( object pRollbackArg );
    public delegate int dxRoundup( int nSize );
    public delegate int dxSectorSize( sqlite3_file File_ID );
    public delegate int dxSelectCallback( Walker W, Select S );
    public delegate int dxSetSystemCall( sqlite3_vfs pVfs, string zName, i64 sqlite3_syscall_ptr );
    public delegate void dxShmBarrier( sqlite3_file File_ID );
    public delegate int dxShmLock( sqlite3_file File_ID, int offset, int n, int flags );
    public delegate int dxShmMap( sqlite3_file File_ID, int iPg, int pgsz, int pInt, out object pvolatile );
    public delegate int dxShmUnmap( sqlite3_file File_ID, int deleteFlag );
    public delegate int dxSize( byte[] pArray );
    public delegate int dxSleep( sqlite3_vfs vfs, int microseconds );
    public delegate void dxStep( sqlite3_context ctx, int intValue, sqlite3_value[] value );
    public delegate int dxStress( object obj, PgHdr pPhHdr );
    public delegate int dxSync( sqlite3_file File_ID, int flags );
    public delegate void dxTrace( object pTraceArg, string msg );
    public delegate int dxTruncate( sqlite3_file File_ID, i64 size );
    public delegate int dxUnlock( sqlite3_file File_ID, int locktype );
    public delegate void dxUpdateCallback( object pUpdateArg, int b, string c, string d, i64 e );
    public delegate int dxWalCallback( object pWalArg, sqlite3 db, string zDb, int nEntry );
    public delegate int dxWrite( sqlite3_file File_ID, byte[] buffer, int amount, i64 offset );
    public delegate void dxalarmCallback( object pNotUsed, i64 iNotUsed, int size );

    /* Module methods */
    public delegate int smdxBestIndex( sqlite3_vtab pVTab, ref sqlite3_index_info pIndex );
    /// <summary>
    /// Results come back through out parameters. Destroy and Disconnect take the table by ref so
    /// the callee can clear it.
    /// </summary>
    public delegate int smdxClose( ref sqlite3_vtab_cursor pCursor );
    public delegate int smdxColumn( sqlite3_vtab_cursor pCursor, sqlite3_context p2, int p3 );
    public delegate int smdxCreateConnect( sqlite3 db, object pAux, int argc, string[] constargv, out sqlite3_vtab ppVTab, out string pError );
    public delegate int smdxDestroy( ref object pVTab );
    public delegate int smdxDisconnect( ref object pVTab );
    public delegate int smdxEof( sqlite3_vtab_cursor pCursor );
    public delegate int smdxFilter( sqlite3_vtab_cursor pCursor, int idxNum, string idxStr, int argc, sqlite3_value[] argv );
    public delegate int smdxFindFunction( sqlite3_vtab pVtab, int nArg, string zName, ref dxFunc pxFunc, ref object ppArg );
    public delegate int smdxFunction( sqlite3_vtab pVTab );
    public delegate int smdxFunctionArg( sqlite3_vtab pVTab, int nArg );
    public delegate int smdxNext( sqlite3_vtab_cursor pCursor );
    public delegate int smdxOpen( sqlite3_vtab pVTab, out sqlite3_vtab_cursor ppCursor );
    public delegate int smdxRename( sqlite3_vtab pVtab, string zNew );
    public delegate int smdxRowid( sqlite3_vtab_cursor pCursor, out i64 pRowid );
    public delegate int smdxUpdate( sqlite3_vtab pVTab, int p1, sqlite3_value[] p2, out i64 p3 );

    public delegate void void_function();
#endregion
  }
}
