/*
 * Runs the handset stored procedures through DataBaseAccess and returns their DataSets with the
 * result table named "Handsets", which HandsetRepository reads. Parameter arrays are built up step
 * by step: @BrandID is appended only when a brand id is given. SqlExceptions are wrapped in a
 * general Exception that names the procedure and keeps the original as the inner exception.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace Portal.Infrastructure.DataAccess.StoredProc
{
    [Obsolete("Please consider using EightElements.Data.Ping.PingEntities instead.", false)]
    public static class Handset
    {
        public static DataSet GetAll(int? brandID)
        {
            DataBaseAccess dataBaseAccess = new DataBaseAccess();
            SqlParameter[] parameters = new SqlParameter[] { };
            if (brandID != null)
            {
                // Grows the array by one and fills the new last slot; brandID 5 turns the empty
                // array into [@BrandID=5].
                Array.Resize(ref parameters, parameters.Length + 1); parameters[parameters.Length - 1] = new SqlParameter("@BrandID", SqlDbType.Int); parameters[parameters.Length - 1].Value = brandID;
            }

            try
            {
                return dataBaseAccess.RunProcedure("Portal_Handset_GetAll", parameters, "Handsets");
            }
            catch (SqlException sqlException)
            {
                // Only SqlException is wrapped; any other exception passes through unchanged.
                throw new Exception("An error occurred while executing the Portal_Handset_GetAll stored procedure", sqlException);
            }
        }

        public static DataSet GetHandsetsByModelKeyword(int? brandID, string keyword)
        {
            DataBaseAccess dataBaseAccess = new DataBaseAccess();
            SqlParameter[] parameters = new SqlParameter[] {
                new SqlParameter("@Keyword", SqlDbType.VarChar, 250)
            };
            parameters[0].Value = keyword;
            if (brandID != null)
            {
                // @Keyword always stays first, so brandID 3 with keyword "x" gives [@Keyword="x",
                // @BrandID=3], while a null brandID leaves only @Keyword.
                Array.Resize(ref parameters, parameters.Length + 1); parameters[parameters.Length - 1] = new SqlParameter("@BrandID", SqlDbType.Int); parameters[parameters.Length - 1].Value = brandID;
            }

            try
            {
                return dataBaseAccess.RunProcedure("Portal_Handset_GetAllByModelKeyword", parameters, "Handsets");
            }
            catch (SqlException sqlException)
            {
                throw new Exception("An error occurred while executing the Portal_Handset_GetAllByModelKeyword stored procedure", sqlException);
            }
        }

        
    }
}
