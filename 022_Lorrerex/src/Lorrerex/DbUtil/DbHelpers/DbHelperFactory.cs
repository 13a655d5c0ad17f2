namespace Lorrerex.DbUtil.DbHelpers
{
    /// <summary>
    /// 데이터베이스 작업을 위한 Helper를 생성하는
    /// Factory Class
    /// DB 접속에서 부터 데이터 가져오기/작업하기/저장하기에 대한 생성을 조건에 부합하는 Helper Class에서 처리함
    /// </summary>
    public sealed class DbHelperFactory
    {
        /// <summary>
        /// 데이터소스 타입 정의 
        /// </summary>
        public enum DbSourceType
        {
            /// <summary>
            /// MS-SQL 서버
            /// </summary>
            MSSQL = 1,
            /// <summary>
            /// OLEDB 서버
            /// </summary>
            OLEDB = 2,
            /// <summary>
            /// Advantage 서버
            /// </summary>
            Advantage = 3
        }
        /// <summary>
        /// DbHelperFactory 클래스의 인스턴스를 생성함
        /// </summary>
        public DbHelperFactory()
        {
        }
        /// <summary>
        /// 데이터소스 연결 설정을 바탕으로 헬퍼 클래스를 생성함
        /// </summary>
        /// <param name="dbConnToken">데이터 연결 설정</param>
        /// <returns>DB 연결 설정에 따른 헬퍼, 지원하지 않는 데이터소스인 경우 null</returns>
        public static IDbHelper Instance(DbConnToken dbConnToken)
        {
            // Stays null for unsupported sources. Callers must null-check the result.
            IDbHelper dbAccess = null;

            // Casts the raw int without validation. Values outside the enum fall to default, and
            // OLEDB (2) also returns null because no helper is created for it.
            switch ((DbSourceType)dbConnToken.DbSource)
            {
                case DbSourceType.MSSQL:
                    // SqlHelper is constructed the same way as AdsHelper, taking the whole
                    // connection token.
                    dbAccess = new SqlHelper(dbConnToken);
                    break;
                case DbSourceType.Advantage:
                    dbAccess = new AdsHelper(dbConnToken);
                    break;
                default:
                    break;
            }

            return dbAccess;
        }
    }
}
