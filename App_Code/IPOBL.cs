using System;
using System.Configuration;
using System.Data;
using System.Globalization;
using FT.GenericBL;

namespace FT.IPOBL
{
    public enum IPOOfferTypeEnum { OFS = 3 }

    /// <summary>
    /// BookBuilding and Fixed are IPO types (IPOMaster.nIPOType); Electronic is an issue mode (nIssueMode).
    /// </summary>
    public enum IPOTypeEnum { BookBuilding = 1, Fixed = 2, Electronic = 3 }

    public enum ActiveStatusEnum { InActive = 2 }

    public static class IPOConfigManager
    {
        /// <summary>
        /// "ON" when OFS is one of the offer types.
        /// </summary>
        public static string OFS_ALLOWED
        {
            get { return ConfigurationManager.AppSettings["OFS_ALLOWED"]; }
        }
    }

    public static class IPO
    {
        private const string SELECT_IPOS = "SELECT sIPOCode, sIPOName, nOfferType, dtStart, dtEnd, nIssueMode, nPriceLow, nPriceHigh, nMinBidQty, nStatus, nIPOType, sWebAddress FROM IPOMaster ";
        private const string NOW = "datetime('now', 'localtime')";

        /// <summary>
        /// IPOs matching every filter given: "" (or "-1" for the type, 0 for the offer type) is no filter.
        /// strIPOName comes with its apostrophes doubled by IPOCommonMethods.ReplaceApostrophe.
        /// </summary>
        public static GenericResponse ListIPOs(string strConString, string strIPOName, string strIPOCode, string strIPOType, string strFromDate, string strToDate, int iOfferType)
        {
            return List(strConString, SELECT_IPOS
                + "WHERE (@IPOCode = '' OR sIPOCode = trim(@IPOCode) COLLATE NOCASE) AND (@IPOName = '' OR sIPOName LIKE '%' || @IPOName || '%')"
                + " AND (@IPOType = '-1' OR nIPOType = @IPOType) AND (@OfferType = 0 OR nOfferType = @OfferType)"
                + " AND (@FromDate = '' OR date(dtStart) >= date(@FromDate)) AND (@ToDate = '' OR date(dtEnd) <= date(@ToDate))",
                "@IPOCode", strIPOCode, "@IPOName", strIPOName.Replace("''", "'"), "@IPOType", strIPOType,
                "@OfferType", iOfferType, "@FromDate", strFromDate, "@ToDate", strToDate);
        }

        /// <summary>
        /// IPOs open now (mode "C"), ended ("P") or not yet open ("F"); inactive ones for admins only.
        /// </summary>
        public static GenericResponse GetPastPrFutureIPO(string strConString, string strMode, bool isAdmin)
        {
            return List(strConString, SELECT_IPOS
                + "WHERE ((@Mode = 'C' AND datetime(dtStart) <= " + NOW + " AND datetime(dtEnd) >= " + NOW + ")"
                + " OR (@Mode = 'P' AND datetime(dtEnd) < " + NOW + ") OR (@Mode = 'F' AND datetime(dtStart) > " + NOW + "))"
                + " AND (@IsAdmin = 1 OR nStatus <> @InActive)",
                "@Mode", strMode, "@IsAdmin", isAdmin, "@InActive", (int)ActiveStatusEnum.InActive);
        }

        private static GenericResponse List(string strConString, string strSql, params object[] parameters)
        {
            return new GenericResponse
            {
                ResponseDataset = DataAccess.FillDataSet(strConString, strSql + " ORDER BY datetime(dtStart) DESC, sIPOCode", parameters),
                ResponseStatus = true
            };
        }

        /// <summary>
        /// True when each date given parses and From is not after To.
        /// </summary>
        public static GenericResponse ValidateDate(string strFromDate, string strToDate)
        {
            DateTime dtFrom = DateTime.MinValue, dtTo = DateTime.MaxValue;
            return new GenericResponse
            {
                ResponseStatus = (strFromDate == "" || DateTime.TryParse(strFromDate, out dtFrom))
                    && (strToDate == "" || DateTime.TryParse(strToDate, out dtTo)) && dtFrom <= dtTo
            };
        }

        /// <summary>
        /// True when the end "yyyy-MM-dd HH:mm" has passed.
        /// </summary>
        public static GenericResponse IsIPOExpired(string strConString, string strCondition)
        {
            return Compare(strConString, "SELECT datetime(@Condition) < " + NOW, strCondition);
        }

        /// <summary>
        /// True when the start "yyyy-MM-dd HH:mm" is still to come.
        /// </summary>
        public static GenericResponse IsIPOForthComing(string strConString, string strCondition)
        {
            return Compare(strConString, "SELECT datetime(@Condition) > " + NOW, strCondition);
        }

        private static GenericResponse Compare(string strConString, string strSql, string strCondition)
        {
            DataSet ds = DataAccess.FillDataSet(strConString, strSql, "@Condition", strCondition);
            return new GenericResponse { ResponseDataset = ds, ResponseStatus = Convert.ToInt32(ds.Tables[0].Rows[0][0]) == 1 };
        }
    }

    public static class IPOCommonMethods
    {
        /// <summary>
        /// Doubles apostrophes, as in an SQL string literal.
        /// </summary>
        public static string ReplaceApostrophe(string strValue)
        {
            return strValue.Replace("'", "''");
        }

        /// <summary>
        /// A date typed or shown as dd/MM/yyyy or dd-MM-yyyy, as yyyy-MM-dd; anything else as it is.
        /// </summary>
        public static string ConvertToNormalDate(string strDate)
        {
            DateTime dt;
            if (DateTime.TryParseExact(strDate.Trim(), new[] { "d/M/yyyy", "d-M-yyyy" }, CultureInfo.InvariantCulture, DateTimeStyles.None, out dt))
            {
                return dt.ToString("yyyy-MM-dd");
            }
            return strDate;
        }

        /// <summary>
        /// The group's bid-entry configurable time: one row of dtConfigureTime and sAddSubtract.
        /// </summary>
        public static GenericResponse GetBidEntryConfigurableTime(string strUserId, int iGroupId, string strConString)
        {
            DataSet ds = DataAccess.FillDataSet(strConString,
                "SELECT dtConfigureTime, sAddSubtract FROM BidEntryConfigTime WHERE nGroupId = @GroupId", "@GroupId", iGroupId);
            return new GenericResponse { ResponseDataset = ds, ResponseStatus = ds.Tables[0].Rows.Count > 0 };
        }
    }

    public class UserDetails
    {
        public string ClientType { get; set; }

        public UserDetails(string strConString)
        {
        }

        /// <summary>
        /// True when the client has UCC details.
        /// </summary>
        public GenericResponse GetClientUCCDetails(string strUserId, int iGroupId, string strConString)
        {
            DataSet ds = DataAccess.FillDataSet(strConString,
                "SELECT sUCCCode FROM ClientMaster WHERE sUserId = @UserId AND nGroupId = @GroupId AND ifnull(sUCCCode, '') <> ''",
                "@UserId", strUserId, "@GroupId", iGroupId);
            return new GenericResponse { ResponseDataset = ds, ResponseStatus = ds.Tables[0].Rows.Count > 0 };
        }

        /// <summary>
        /// Fills ClientType with the registered client's type.
        /// </summary>
        public GenericResponse GetRegisteredClientDetails(string strUserId, int iGroupId, string strOMConString, string strPGWConString, string strClientCode)
        {
            DataSet ds = DataAccess.FillDataSet(strOMConString,
                "SELECT sClientType FROM ClientMaster WHERE sUserId = @UserId AND nGroupId = @GroupId",
                "@UserId", strUserId, "@GroupId", iGroupId);
            bool isRegistered = ds.Tables[0].Rows.Count > 0;
            if (isRegistered)
            {
                ClientType = ds.Tables[0].Rows[0]["sClientType"].ToString();
            }
            return new GenericResponse { ResponseDataset = ds, ResponseStatus = isRegistered };
        }
    }

    public static class Transaction
    {
        /// <summary>
        /// Rows whose first column is the IPO's comma-separated client types.
        /// </summary>
        public static GenericResponse GetClientTypeforIPO(string strConString, string strIPOCode)
        {
            return new GenericResponse
            {
                ResponseDataset = DataAccess.FillDataSet(strConString,
                    "SELECT sClientTypes FROM IPOClientType WHERE sIPOCode = @IPOCode", "@IPOCode", strIPOCode),
                ResponseStatus = true
            };
        }
    }
}
