using System;
using System.Collections.Generic;
using System.Data;
using Advantage.Data.Provider;

namespace Lorrerex.DbUtil.DbHelpers
{
    /// <summary>
    /// Advantage 데이터베이스 관련 Helper Class
    /// Advantage 의 기본 Provider를 사용하여 연결을 처리하는 Helper Class
    /// </summary>
    internal sealed class AdsHelper : IDbHelper, IDisposable
    {
        #region Field(s)
        private DbConnToken dbConnToken;
        private IDbTransaction dbTrans;
        private IDbConnection dbConn;
        #endregion

        #region Property

        /// <summary>
        /// 데이터 소스 연결 문자열
        /// conntoken 설정 정보를 Connection 문자열로 변환
        /// </summary>
        public string ConnectionString
        {
            get
            {
                // Stays null when no token is set. An AdsConnection built from it then has no
                // connection settings.
                string connstr = null;
                if (dbConnToken != null)
                {
                    // 설정 정보로 구성한 연결 문자열 리턴
                    connstr = string.Format(
                     "Data Source={0};User ID={1};Password={2};TableType=ADT;ServerType={3}",
                     dbConnToken.Database, dbConnToken.User, dbConnToken.Id, dbConnToken.Server);
                }
                return connstr;
            }
            set { throw new NotSupportedException(); }
        }
        #endregion

        #region Constructor(s)
        /// <summary>
        /// Advantage Data Source 연결을 처리하는 Helper Class 
        /// Advantage 의 기본 Provider 를 사용
        /// </summary>
        /// <param name="dbConntoken">데이터 소스 연결 정보</param>
        public AdsHelper(DbConnToken dbConntoken)
        {
            this.dbConnToken = dbConntoken;
        }
        #endregion

        #region Method(s)
        /// <summary>
        /// ADS 의 Command 객체에 Parameter 를 생성하여 추가하는 Method
        /// </summary>
        /// <param name="cmd"></param>
        /// <param name="commandParameters"></param>
        private void AddCommandAndParameter(IDbCommand cmd, Dictionary<string, object> commandParameters = null)
        {
            // Throws on a null dictionary. Every caller shown checks for null before calling,
            // despite the null default.
            foreach (KeyValuePair<string, object> kv in commandParameters)
            {
                // The cast assumes cmd is an AdsCommand. Any other provider's command makes it
                // throw InvalidCastException.
                AdsParameter param = (AdsParameter)cmd.CreateParameter();
                param.ParameterName = kv.Key;
                param.Value = kv.Value;
                // Only an exact byte[] gets DbType.Binary. Every other value keeps the type the
                // provider infers, and a null value is passed as is.
                if ((kv.Value != null) && (kv.Value.GetType() == typeof(byte[])))
                    param.DbType = DbType.Binary;
                cmd.Parameters.Add(param);
            }
        }

        /// <summary>
        /// Transaction을 시작하며, Transaction을 IDbTransaction Interface로 반환
        /// Advantage Data Source 에 대한 Transaction Start Method
        /// </summary>
        /// <returns>Transaction 개체, 연결이 없거나 닫힌 경우 null</returns>
        public IDbTransaction BeginTransaction()
        {
            IDbTransaction ret;
            // Returns null rather than throwing when OpenConnection has not been called or the
            // connection was closed.
            if ((dbConn == null) || (dbConn.State == ConnectionState.Closed))
            {
                ret = null;
            }
            else
            {
                // Reuses one transaction per helper, so repeated calls return the same object.
                // dbTrans is cleared after commit, rollback or close, so a new one is started then.
                if (dbTrans == null)
                    dbTrans = dbConn.BeginTransaction();
                ret = dbTrans;
            }
            return ret;
        }

        /// <summary>
        /// 데이터 소스의 현재 열린 연결을 닫음
        /// Advantage Data Source 에 대한 닫기 Method
        /// </summary>
        public void CloseConnection()
        {
            if (dbConn != null)
            {
                // Closing also clears dbTrans, since the transaction ends with the connection.
                dbConn.Close();
                dbConn = null;
                dbTrans = null;
            }
        }

        /// <summary>
        /// Transaction 모드를 Commit으로 변경하여, Transaction 작업을 승인함
        /// </summary>
        public void CommitTransaction()
        {
            if (dbTrans != null)
            {
                dbTrans.Commit();
                dbTrans = null;
            }
        }

        /// <summary>
        /// 이 인스턴스가 보유한 개체 참조를 해제함
        /// </summary>
        public void Dispose()
        {
            // Disposes a pending transaction and closes the connection before dropping references.
            if (dbTrans != null)
                dbTrans.Dispose();
            CloseConnection();
            dbTrans = null;
            dbConnToken = null;
            dbConn = null;
        }

        /// <summary>
        /// 비쿼리(Non Query) SQL문을 실행함
        /// 실행 대상 SQL에 의해 영향을 받는 행 수를 반환함
        /// Advantage Data Source 에 대한 비쿼리(명령어) 수행 Method
        /// </summary>
        /// <param name="commandText">비쿼리(Non Query) SQL 문</param>
        /// <param name="commandParameters">매개변수 리스트</param>
        /// <returns>실행 대상 SQL에 의해 영향을 받는 행 수</returns>
        public int ExecuteNonQuery(string commandText, Dictionary<string, object> commandParameters = null)
        {
            return ExecuteNonQuery(CommandType.Text, commandText, commandParameters);
        }


        /// <summary>
        /// 비쿼리(Non Query) SQL문을 실행함
        /// 실행 대상 SQL에 의해 영향을 받는 행 수를 반환함
        /// Advantage Data Source 에 대한 비쿼리(명령어) 수행 Method
        /// </summary>
        /// <param name="commandType">실행하려는 SQL 문자열 형식을 지정하는 열거형 상수의 CommandType. 대개 저장 프로시저, 직접 테이블 또는 일반적인 SQL 문</param>
        /// <param name="commandText">비쿼리(Non Query) SQL 문</param>
        /// <param name="commandParameters">매개변수 리스트</param>
        /// <returns>실행 대상 SQL에 의해 영향을 받는 행 수</returns>
        public int ExecuteNonQuery(CommandType commandType, string commandText, Dictionary<string, object> commandParameters = null)
        {
            int nRowCount;
            // Each call opens its own connection, so this overload never takes part in the
            // helper's dbConn or dbTrans transaction.
            using ( AdsConnection conn = new AdsConnection(ConnectionString) )
            {
                try
                {
                    conn.Open();
                    nRowCount = ExecuteNonQuery(conn, commandType, commandText, commandParameters);
                }
                catch
                {
                    throw;
                }
                finally
                {
                    if (conn.State != ConnectionState.Closed)
                        conn.Close();
                }
            } // using 
            return nRowCount;
        }

        /// <summary>
        /// 커넥션을 설정하여, 비쿼리(Non Query) SQL문을 실행함
        /// 실행 대상 SQL에 의해 영향을 받는 행 수를 반환함
        /// Advantage Data Source 에 대한 비쿼리(명령어) 수행 Method
        /// </summary>
        /// <param name="connection">IDBConnection 개체</param>
        /// <param name="commandType">실행하려는 SQL 문자열 형식을 지정하는 열거형 상수의 CommandType. 대개 저장 프로시저, 직접 테이블 또는 일반적인 SQL 문</param>
        /// <param name="commandText">비쿼리(Non Query) SQL 문</param>
        /// <param name="commandParameters">매개변수 리스트</param>
        /// <returns>실행 대상 SQL에 의해 영향을 받는 행 수</returns>
        public int ExecuteNonQuery(IDbConnection connection, CommandType commandType, string commandText, Dictionary<string, object> commandParameters = null)
        {
            // The caller's connection is opened by PrepareCommand if needed and left open
            // afterwards.
            AdsCommand cmd = new AdsCommand();
            PrepareCommand(cmd, connection, null, commandType, commandText, commandParameters);
            int nRowCount = cmd.ExecuteNonQuery();
            // Clearing parameters after execution releases them from the command so they could be
            // attached elsewhere.
            cmd.Parameters.Clear();
            return nRowCount;

        }

        /// <summary>
        /// 트랜잭션 및 커넥션을 설정하여, 비쿼리(Non Query) SQL문을 실행함
        /// 실행 대상 SQL에 의해 영향을 받는행 수를 반환함
        /// Advantage Data Source 에 대한 비쿼리(명령어) 수행 Method
        /// </summary>
        /// <param name="transaction">연결 from transaction</param>
        /// <param name="commandType">실행하려는 SQL 문자열 형식을 지정하는 열거형 상수의 CommandType. 대개 저장 프로시저, 직접 테이블 또는 일반적인 SQL 문</param>
        /// <param name="commandText">비쿼리(Non Query) SQL 문</param>
        /// <param name="commandParameters">매개변수 리스트</param>
        /// <returns>실행 대상 SQL에 의해 영향을 받는 행 수</returns>
        public int ExecuteNonQuery(IDbTransaction transaction, CommandType commandType, string commandText, Dictionary<string, object> commandParameters = null)
        {
            IDbCommand cmd = new AdsCommand();
            // The connection comes from the transaction, so a committed or rolled-back transaction
            // whose Connection is null will throw here.
            PrepareCommand(cmd, transaction.Connection, transaction, commandType, commandText, commandParameters);
            int nRowCount = cmd.ExecuteNonQuery();
            cmd.Parameters.Clear();
            return nRowCount;

        }

        /// <summary>
        /// 쿼리 SQL을 실행하여, IDataReader를 반환함
        /// 여기서 쿼리 SQL 이란, 다중 ROW Result SET을 반환하는 SQL문을 의미함
        /// 반환된 IDataReader를 닫으면 연결도 함께 닫힘
        /// Advantage Data Source 에 대한 쿼리(명령어) 수행 Method
        /// </summary>
        /// <param name="commandType">실행하려는 SQL 문자열 형식을 지정하는 열거형 상수의 CommandType. 대개 저장 프로시저, 직접 테이블 또는 일반적인 SQL 문</param>
        /// <param name="commandText">다중 ROW Result SET을 반환하는 SQL문</param>
        /// <param name="commandParameters">매개변수 리스트</param>
        /// <returns>읽기 전용 스트림 IDataReader</returns>
        public IDataReader ExecuteReader(CommandType commandType, string commandText, Dictionary<string, object> commandParameters = null)
        {
            IDataReader reader;
            // Not in a using block: the reader owns the connection through CloseConnection. The
            // caller must close the reader, or the connection stays open.
            AdsConnection conn = new AdsConnection(ConnectionString);
            try
            {
                conn.Open();
                IDbCommand cmd = new AdsCommand();
                PrepareCommand(cmd, conn, null, commandType, commandText, commandParameters);
                reader = cmd.ExecuteReader(CommandBehavior.CloseConnection);
                cmd.Parameters.Clear();
            }
            catch
            {
                // Disposed only on failure. On success, closing the reader closes the connection.
                conn.Dispose();
                throw;
            }
            return reader;
        }
        
        /// <summary>
        /// 단일 코멘드를 수행하고 첫 번째 행 첫 번째 열을 반환함
        /// Advantage Data Source 에 대한 쿼리(명령어) 수행 Method
        /// </summary>
        /// <param name="commandText">수행할 SQL문</param>
        /// <param name="commandParameters">매개변수 리스트</param>
        /// <returns>쿼리 결과인 첫 번째 행의 첫 번째 열</returns>
        public object ExecuteScalar(string commandText, Dictionary<string, object> commandParameters = null)
        {
            return ExecuteScalar(CommandType.Text, commandText, commandParameters);
        }

        /// <summary>
        /// 단일 코멘드를 수행하고 첫 번째 행 첫 번째 열을 반환함
        /// Advantage Data Source 에 대한 쿼리(명령어) 수행 Method
        /// </summary>
        /// <param name="commandType">실행하려는 SQL 문자열 형식을 지정하는 열거형 상수의 CommandType. 대개 저장 프로시저, 직접 테이블 또는 일반적인 SQL 문</param>
        /// <param name="commandText">다중 ROW Result SET을 반환하는 SQL문</param>
        /// <param name="commandParameters">매개변수 리스트</param>
        /// <returns>쿼리 결과인 첫 번째 행의 첫 번째 열</returns>
        public object ExecuteScalar(CommandType commandType, string commandText, Dictionary<string, object> commandParameters = null)
        {
            object result;
            using (AdsConnection conn = new AdsConnection(ConnectionString))
            {
                try
                {
                    conn.Open();
                    IDbCommand cmd = new AdsCommand();
                    PrepareCommand(cmd, conn, null, commandType, commandText, commandParameters);
                    // Returns null when there are no rows, and DBNull when the first column is SQL
                    // NULL.
                    result = cmd.ExecuteScalar();
                    cmd.Parameters.Clear();
                }
                catch
                {
                    throw;
                }
                finally
                {
                    if (conn.State != ConnectionState.Closed)
                        conn.Close();
                }
            } // using 
            return result;
        }

        /// <summary>
        /// Advantage Data Source 의 기본 연결처리를 수행함.
        /// </summary>
        /// <returns>IDbConnection Interface 리턴</returns>
        public IDbConnection OpenConnection()
        {
            // Reuses the existing connection object. Calling this twice without closing makes Open
            // throw on an already open connection.
            if (dbConn == null)
            {
                dbConn = new AdsConnection(ConnectionString);
            }

            dbConn.Open();
            return dbConn;
        }

        /// <summary>
        /// Advantage Data Source 에 대한 쿼리(명령어) 수행 Method
        /// </summary>
        /// <param name="sCommandText">SQL구문 또는 Stored Procedure명 입력</param>
        /// <param name="dnParam">Stored Procedure명 입력 시, 파라미터 입력(Stored Procedure 인 경우 필수)</param>
        /// <returns>Result SET</returns>
        public DataTable OpenTable(string sCommandText, string sTableName = null, Dictionary<string, object> dnParam = null)
        {
            return OpenTable(CommandType.Text, sCommandText, sTableName, dnParam);
        }

        /// <summary>
        /// Advantage Data Source 에 대한 쿼리(명령어) 수행 Method
        /// </summary>
        /// <param name="commandType">실행하려는 SQL 문자열 형식을 지정하는 열거형 상수의 CommandType. 대개 저장 프로시저, 직접 테이블 또는 일반적인 SQL 문</param>
        /// <param name="sCommandText">SQL구문 또는 Stored Procedure명 입력</param>
        /// <param name="dnParam">Stored Procedure명 입력 시, 파라미터 입력(Stored Procedure 인 경우 필수)</param>
        /// <returns>Result SET</returns>
        public DataTable OpenTable(CommandType commandType, string sCommandText, 
                                    string sTableName = null, Dictionary<string, object> dnParam = null)
        {
            using (AdsConnection conn = new AdsConnection(ConnectionString))
            {
                try
                {
                    conn.Open();
                    using (AdsCommand cmd = new AdsCommand(sCommandText, conn))
                    {
                        cmd.CommandType = commandType;
                        if (dnParam != null)
                        {
                            AddCommandAndParameter(cmd, dnParam);
                        }

                        using (AdsDataAdapter ad = new AdsDataAdapter(cmd) )
                        {
                            DataSet ds = new DataSet();
                            // When no name is given, a random GUID name is used so
                            // Tables[sTableName] finds the filled table. The returned table
                            // carries that generated name.
                            sTableName = ( !string.IsNullOrEmpty( sTableName ) ) ? sTableName : Guid.NewGuid().ToString();
                            ad.Fill( ds, sTableName );
                            // Closed before returning. The finally block still checks the state
                            // for the exception path.
                            conn.Close();
                            // ds is never null here, so this always returns the named table.
                            return (ds != null) ? ds.Tables[sTableName] : null;
                        }
                    }
                }
                catch
                {
                    throw;
                }
                finally
                {
                    if (conn.State != ConnectionState.Closed)
                        conn.Close();
                }
            }
        }

        /// <summary>
        /// 트랙잭션이나 커넥션을 설정하여, 수행할 명령을 설정 및 저장함
        /// Parameter 가 있는 경우, 이를 설정 및 저장함
        /// Advantage Data Source 에 대한 command 목록 저장
        /// </summary>
        /// <param name="commandText">수행할 SQL문, Stored Procedure 명</param>
        /// <param name="commandParameters">Parameter 리스트</param>
        private void PrepareCommand(IDbCommand command, IDbConnection connection, IDbTransaction transaction, 
                                    CommandType commandType, string commandText, Dictionary<string, object> commandParameters = null)
        {
            // Opens a closed connection on demand, so callers may pass either state. The caller
            // still owns closing it.
            if (connection.State != ConnectionState.Open)
                connection.Open();

            command.Connection = connection;
            command.CommandText = commandText;

            if (transaction != null)
            {
                // A null transaction leaves any transaction already on the command in place.
                command.Transaction = transaction;
            }

            command.CommandType = commandType;

            // Parameter 가 있는 경우, 이를 설정 
            if (commandParameters != null)
            {
                AddCommandAndParameter(command, commandParameters);
            }
        }

        /// <summary>
        /// Transaction을 호출하여, 취소함
        /// Advantage Data Source 에 대한 Transaction Rollback Method
        /// </summary>
        public void RollbackTransaction()
        {
            // Does nothing without an active transaction, so it is safe to call from a catch block
            // that runs before BeginTransaction.
            if (dbTrans != null)
            {
                dbTrans.Rollback();
                dbTrans = null;
            }
        }
    }
    #endregion
}
