/*
 * Records a call log entry for a dealer transaction when the page is first requested. Page_Load
 * logs the request URL with the DBPWD and enct values masked, then AddTransactionLogDetail picks
 * its parameter source: a base64-decoded or DecryptTDES-processed enct value when type is 1 or 2,
 * otherwise the plain query string. The chosen values are trimmed into page fields, a SQL
 * connection string is built from DBIP, DBName, DBUID and DBPWD, and a stored procedure receives
 * the fields in a fixed order. Any exception along the way is logged and makes the result false.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using FT;
using System.IO;

using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Collections.Specialized;

public partial class FrontEnd_AddTransactionLogDetail : System.Web.UI.Page
{
    #region "Class Variables"
    /// <summary>
    /// Holds the value returned by ExecuteNonQuery; zero makes bSuccess false and any other value,
    /// negative included, makes it true.
    /// </summary>
    private int intResponse;
    private bool bSuccess;
    /// <summary>
    /// Connection parts; a key missing from the parameter collection leaves its empty default in
    /// the connection string.
    /// </summary>
    private string DBIP = "";
    private string DBName = "";
    private string DBUID = "";
    private string DBPWD = "";
    private string GroupId = "";
    private string DealerId = "";
    private string ClientId = "";
    private string IVRSessionId = "";
    private string IVRFileName = "";
    private string IVRDateTime = "";
    private string IVRClientName = "";
    private string Remarks = "";
    private string DealerClientOrderNo = "";
    private string LastUpdatedTime = "";
    private string OrderDate = "";
    /// <summary>
    /// Numeric fields stay as text until the procedure call, where Convert.ToInt64 turns each one
    /// into a number; an empty default such as a missing MktSegId throws FormatException there.
    /// </summary>
    private string MktSegId = "";
    private string Token = "";
    private string ExchOrderNo = "";
    private string AddOrUpdate = "";
    private string CallerId = "";
    /// <summary>
    /// Defaults of tilde and CRLF, replaced by the colsep and rowsep parameters when those are
    /// supplied.
    /// </summary>
    private string colsep = "~";
    private string rowsep = "\r\n";
    private string strRes = string.Empty;
    private DataTable dtNew = new DataTable();
    /// <summary>
    /// Pipe-separated column names, split in AddTransactionLogDetail to add one dtNew column per
    /// name, two here.
    /// </summary>
    private string colSeq = "sFieldName|sFieldValue";
    private DataSet dsRes = new DataSet();
    /// <summary>
    /// Receives whichever collection supplied the parameters: decoded enct content or
    /// Request.QueryString itself.
    /// </summary>
    private NameValueCollection nvQS = new NameValueCollection();
    #endregion

    #region "main functiojn"

    protected void Page_Load(object sender, EventArgs e)
    {
        // Runs only on the first request, so a postback neither logs nor inserts again.
        if (!Page.IsPostBack)
        {
            // Rebuilds the URL from its path plus a masked copy of the query, so the password and
            // the enct payload never reach the log as sent.
            string strOrigReq = Request.Url.GetLeftPart(UriPartial.Path) + "?" + MaskSecrets(Request.QueryString);
            LogWriter.WriteLog("AddTransactionLogDetail.aspx", "Page_Load", "Request URL " + strOrigReq);
            AddTransactionLogDetail();
        }


    }

    /// <summary>
    /// Returns the values as a URL-encoded query string with DBPWD and enct replaced by four
    /// asterisks when present; a null input yields an empty string.
    /// </summary>
    private static string MaskSecrets(NameValueCollection values)
    {
        // ParseQueryString returns a collection whose ToString renders key=value pairs, which a
        // plain NameValueCollection would not do.
        NameValueCollection masked = System.Web.HttpUtility.ParseQueryString(string.Empty);
        if (values != null)
        {
            // Copies into the new collection so the masking never alters the caller's collection,
            // including the read-only Request.QueryString.
            masked.Add(values);
        }
        if (masked["DBPWD"] != null)
        {
            masked["DBPWD"] = "****";
        }
        if (masked["enct"] != null)
        {
            masked["enct"] = "****";
        }
        return masked.ToString();
    }

    /// <summary>
    /// Returns true when the procedure reports a nonzero result and false on zero or any exception;
    /// when a param key is present it returns true without reading other values or touching the
    /// database.
    /// </summary>
    public bool AddTransactionLogDetail()
    {
        string decryptedParam;
        string hashTransactionType;

        if (Request.QueryString["param"] == null)
        {
            try
            {
                // Only type 1 or 2 together with an enct value selects decoding; any other
                // combination falls back to reading the query string directly.
                hashTransactionType = Request.QueryString["type"]; // hash type is our app to decide which class to use for hash 
                //ensuring we will get paramaters either in query string or decrypted string
                if ((hashTransactionType == "1" || hashTransactionType == "2") && Request.QueryString["enct"] != null)
                {
                    // new wave implemenation for encryption and query string parsing
                    string strHashQryStr = Request.QueryString["enct"];
                    // there are two types of hash implemenation: the first type is plain base64 and the second type is TDES encryption

                    // first hash type
                    if (hashTransactionType == "1")
                    {

                        decryptedParam = string.Empty;
                        byte[] encData_byte = null;
                        // Invalid base64 throws inside this block and is swallowed, leaving
                        // encData_byte null and decryptedParam empty.
                        try
                        {
                            encData_byte = Convert.FromBase64String(strHashQryStr);
                        }
                        catch { }

                        if (encData_byte != null)
                        {
                            // The decoded bytes are read as ASCII and then parsed as a query
                            // string, for example DealerId=5&Token=7 yields two keys.
                            decryptedParam = System.Text.Encoding.ASCII.GetString(encData_byte);
                        }

                        // An empty string parses to an empty collection, so every field keeps its
                        // default and the numeric conversions later throw.
                        nvQS = System.Web.HttpUtility.ParseQueryString(decryptedParam);
                        FT.GenericBL.ErrorLog.WriteLog("AddTransactionLogDetail.aspx", "3.AddTransactionLogDetailParameter", MaskSecrets(nvQS));
                    }

                    // second hash type
                    else if (hashTransactionType == "2")
                    {
                        // Passes enct and the configured WAVE_API_KEY to DecryptTDES and parses
                        // its returned text as a query string.
                        nvQS = System.Web.HttpUtility.ParseQueryString(FT.TradingBL.CommonMethods.DecryptTDES(strHashQryStr, FT.GenericBL.ConfigManager.WAVE_API_KEY));
                        FT.GenericBL.ErrorLog.WriteLog("AddTransactionLogDetail.aspx", "2.AddTransactionLogDetailParameter", MaskSecrets(nvQS));

                    }
                }
                else
                {
                    // Plain query-string path; values are read exactly as they arrived in the URL.
                    nvQS = Request.QueryString;
                    FT.GenericBL.ErrorLog.WriteLog("AddTransactionLogDetail.aspx", "1.Backworrd Compatible", MaskSecrets(nvQS));
                }

                #region "Query String Values"
                // Each key is copied only when present, and its value is trimmed, so surrounding
                // spaces never reach the connection string or the conversions.
                if (nvQS["DBIP"] != null)
                {
                    DBIP = nvQS["DBIP"].Trim();
                }
                if (nvQS["DBName"] != null)
                {
                    DBName = nvQS["DBName"].Trim();
                }
                if (nvQS["DBUID"] != null)
                {
                    DBUID = nvQS["DBUID"].Trim();
                }
                if (nvQS["DBPWD"] != null)
                {
                    DBPWD = nvQS["DBPWD"].Trim();
                }
                if (nvQS["GroupId"] != null)
                {
                    GroupId = nvQS["GroupId"].Trim();
                }
                if (nvQS["DealerId"] != null)
                {
                    DealerId = nvQS["DealerId"].Trim();
                }
                if (nvQS["ClientId"] != null)
                {
                    ClientId = nvQS["ClientId"].Trim();
                }
                if (nvQS["IVRSessionId"] != null)
                {
                    IVRSessionId = nvQS["IVRSessionId"].Trim();
                }
                if (nvQS["IVRFileName"] != null)
                {
                    IVRFileName = nvQS["IVRFileName"].Trim();
                }
                if (nvQS["IVRDateTime"] != null)
                {
                    IVRDateTime = nvQS["IVRDateTime"].Trim();
                }
                if (nvQS["IVRClientName"] != null)
                {
                    IVRClientName = nvQS["IVRClientName"].Trim();
                }
                if (nvQS["Remarks"] != null)
                {
                    Remarks = nvQS["Remarks"].Trim();
                }
                if (nvQS["DealerClientOrderNo"] != null)
                {
                    DealerClientOrderNo = nvQS["DealerClientOrderNo"].Trim();
                }
                if (nvQS["LastUpdatedTime"] != null)
                {
                    LastUpdatedTime = nvQS["LastUpdatedTime"].Trim();
                }
                if (nvQS["OrderDate"] != null)
                {
                    OrderDate = nvQS["OrderDate"].Trim();
                }
                if (nvQS["MktSegId"] != null)
                {
                    MktSegId = nvQS["MktSegId"].Trim();
                }
                if (nvQS["Token"] != null)
                {
                    Token = nvQS["Token"].Trim();
                }
                if (nvQS["ExchOrderNo"] != null)
                {
                    ExchOrderNo = nvQS["ExchOrderNo"].Trim();
                }
                if (nvQS["CallerId"] != null)
                {
                    CallerId = nvQS["CallerId"].Trim();
                }

                if (nvQS["AddOrUpdate"] != null)
                {
                    AddOrUpdate = nvQS["AddOrUpdate"].Trim();
                }
                if (nvQS["colsep"] != null)
                {
                    colsep = nvQS["colsep"].Trim();
                }
                if (nvQS["rowsep"] != null)
                {
                    rowsep = nvQS["rowsep"].Trim();
                }

                // Builds the two dtNew columns from colSeq; the split always yields at least one
                // element, so the length check always passes.
                string[] lstColData = this.colSeq.Trim().Split('|');
                if (lstColData.Length > 0)
                {
                    for (int j = 0; j < lstColData.Length; j++)
                    {
                        dtNew.Columns.Add(lstColData[j].Trim());
                    }
                }
                #endregion

                #region "Insert Record"
                // The connection string comes entirely from request values, so each request can
                // target a different server and database.
                SqlConnectionStringBuilder conBuilder = new SqlConnectionStringBuilder();
                conBuilder.DataSource = DBIP;
                conBuilder.InitialCatalog = DBName;
                conBuilder.UserID = DBUID;
                conBuilder.Password = DBPWD;

                Database DB;
                DB = DatabaseFactory.CreateDatabase(conBuilder.ConnectionString, true);

                // Arguments are passed by position, so their order must match the parameter order
                // of stp_AddOrUpdateSmartDealerTransactionCallLog; for example MktSegId "3"
                // becomes 3L, while "3.5" throws FormatException and the method returns false.
                intResponse = DB.ExecuteNonQuery("stp_AddOrUpdateSmartDealerTransactionCallLog"
                    ,
                GroupId, DealerId, ClientId, Convert.ToInt64(MktSegId), Convert.ToInt64(Token)
                , Convert.ToInt64(OrderDate), Convert.ToInt64(DealerClientOrderNo),
                Convert.ToInt64(ExchOrderNo), IVRSessionId, IVRFileName, IVRDateTime, Convert.ToInt64(CallerId), IVRClientName, Remarks, Convert.ToInt64(LastUpdatedTime), Convert.ToInt32(AddOrUpdate)
                );
                if (intResponse == 0)
                {
                    bSuccess = false;
                }
                else
                {
                    bSuccess = true;
                }
                #endregion
                return bSuccess;
            }
            catch (Exception ex)
            {
                // Logs the full exception text under the Page_Load label with the FE tag, then
                // reports failure instead of rethrowing.
                LogWriter.WriteLog("AddTransactionLogDetail.aspx", "Page_Load", ex.ToString(), "FE");
                return false;
            }
        }
        else
        {
            // A request carrying a param key is reported as successful without any insert.
            return true;
        }
    }


    #endregion
}
