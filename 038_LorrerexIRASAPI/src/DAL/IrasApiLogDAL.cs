/*
 * Tracks one run in IRASAPI_LOG by its ID: GetArgument reads the log row, StartProcess and
 * UpdateProcess set STATUS and RUN_DATETIME, and EndProcess sets STATUS and COMPLETE_DATETIME,
 * each stamped with the database's now(). The connection is passed into each call rather than held
 * by the class. The shared param field is filled per call and cleared in finally. Failures show up
 * as a non-empty ErrMsg on the connection and are turned into exceptions that reach the caller.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.IRASAPI.Items;

namespace Lorrerex.IRASAPI.DAL
{
    public class IrasApiLogDAL
    {
        public IrasApiLogDAL()
        {
        }

        /// <summary>
        /// Reused by every method and reset to null in each finally block, so it holds nothing
        /// between calls.
        /// </summary>
        private Dictionary<string, object> param;

        /// <summary>
        /// Returns all columns of the log row whose ID equals id, or an empty table when none
        /// matches.
        /// </summary>
        public DataTable GetArgument(DbConnect dbConn, int id)
        {
            var dt = new DataTable();

            try
            {
                var strSQL = "SELECT * FROM IRASAPI_LOG WHERE ID = @ID ";
                strSQL = strSQL.Replace("@", dbConn.ParamSyntax);

                param = new Dictionary<string, object>
                {
                                            { dbConn.ParamSyntax + "ID", id }
                };

                dbConn.FillTable(strSQL, false, ref dt, param);

                if (!string.IsNullOrEmpty(dbConn.ErrMsg.Trim()))
                {
                    throw new Exception(dbConn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }

            return dt;
        }
     
        /// <summary>
        /// Sets the log row's status to the caller's reportStatus and refreshes RUN_DATETIME,
        /// leaving COMPLETE_DATETIME untouched.
        /// </summary>
        public void UpdateProcess(DbConnect dbConn, int id, string reportStatus)
        {
            string strSQL = string.Empty;

            try
            {
                strSQL = "UPDATE IRASAPI_LOG SET STATUS = :STATUS, RUN_DATETIME = now() WHERE ID = @ID ";
                strSQL = strSQL.Replace("@", dbConn.ParamSyntax);

                param = new Dictionary<string, object> {
                        { dbConn.ParamSyntax + "STATUS", reportStatus },
                        { dbConn.ParamSyntax + "ID", id }
                        };

                dbConn.ExecuteNonQuery(strSQL, false, param);

                if (!string.IsNullOrEmpty(dbConn.ErrMsg.Trim()))
                {
                    throw new Exception(dbConn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
        }

        /// <summary>
        /// Sets status G and records the start time in RUN_DATETIME.
        /// </summary>
        public void StartProcess(DbConnect dbConn, int id)
        {
            string strSQL = string.Empty;

            try
            {
                strSQL = "UPDATE IRASAPI_LOG SET STATUS = :STATUS, RUN_DATETIME = now() WHERE ID = @ID ";
                strSQL = strSQL.Replace("@", dbConn.ParamSyntax);

                param = new Dictionary<string, object> {
                        { dbConn.ParamSyntax + "STATUS", "G" },
                        { dbConn.ParamSyntax + "ID", id }
                        };

                dbConn.ExecuteNonQuery(strSQL, false, param);

                if (!string.IsNullOrEmpty(dbConn.ErrMsg.Trim()))
                {
                    throw new Exception(dbConn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
        }

        /// <summary>
        /// Sets status A and stamps COMPLETE_DATETIME, keeping the RUN_DATETIME written earlier.
        /// </summary>
        public void EndProcess(DbConnect dbConn, int id)
        {
            string strSQL = string.Empty;

            try
            {
                strSQL = "UPDATE IRASAPI_LOG SET STATUS = :STATUS, COMPLETE_DATETIME = now() WHERE ID = @ID ";
                strSQL = strSQL.Replace("@", dbConn.ParamSyntax);

                param = new Dictionary<string, object> {
                        { dbConn.ParamSyntax + "STATUS", "A" },
                        { dbConn.ParamSyntax + "ID", id }
                        };

                dbConn.ExecuteNonQuery(strSQL, false, param);

                if (!string.IsNullOrEmpty(dbConn.ErrMsg.Trim()))
                {
                    throw new Exception(dbConn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
        }

        

    }
}
