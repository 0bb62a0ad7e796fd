using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;
using System.Text.RegularExpressions;

namespace SystemInfo
{
	/// <summary>
	/// Summary description for SqlServerInformation.
	/// </summary>
	public class SqlServerInformation
	{
		private ArrayList errors = new ArrayList();
		public ArrayList Errors
		{
			get
			{
				return errors;
			}
		}
		private string lastMessage = "";
		public string LastMessage
		{
			get
			{
				return lastMessage;
			}
		}
		private string lastSource = "";
		public string LastSource
		{
			get
			{
				return lastSource;
			}
		}
		private string dbmsName = "";
		public string DBMSName
		{
			get
			{
				return dbmsName;
			}
		}
		private string dbmsVersion = "";
		public string DBMSVersion
		{
			get
			{
				return dbmsVersion;
			}
		}
		private string sqlMsdeConcurrencyViolationStats = "";
		private bool sqlMsdeStatsValid;
		public string SqlMSDEConcurrencyViolationStats
		{
			get
			{
				if (sqlMsdeStatsValid == true)
					return sqlMsdeConcurrencyViolationStats;
				else
					return "MSDE Concurrency Violation statistics not available.";
			}
		}
		public bool SqlMSDEStatsValid
		{
			get
			{
				return sqlMsdeStatsValid;
			}

		}


		private SqlConnection dbmsConnection = new SqlConnection();
		private string database = "";
		private string server = "";
		private string user = "";
		private string password = "";


		/// <summary>
		/// Each constructor makes three separate round trips to the server, opening and closing the
		/// connection for each one. A SqlException from the first two propagates out of the
		/// constructor; one from the statistics command leaves the statistics not available.
		/// </summary>
		public SqlServerInformation(string connectionString)
		{
			// Initialize setup
			this.dbmsConnection = new SqlConnection(connectionString);

			// Every informational message from the server on this connection is recorded in
			// Errors, LastMessage and LastSource.
			this.dbmsConnection.InfoMessage += new System.Data.SqlClient.SqlInfoMessageEventHandler(this.OnInfoMessage);

			// Get the Database Management System Name
			this.dbmsName = this.getDBMSName();

			// Get the Database Management System Version
			this.dbmsVersion = this.getDBMSVersion();

			// Ask for Concurrency Violation Statistics
			this.getMSDEConcurrencyViolations();
		}

		public SqlServerInformation(string databaseIn, string serverIn, string userIn, string passwordIn)
		{
			// Initialize setup, 
			this.database = databaseIn;
			this.server = serverIn;
			this.user = userIn;
			this.password = passwordIn;

			// The builder quotes each value, so a value containing ';' or '=' stays one value.
			SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder();
			builder["Database"] = this.database;
			builder["Server"] = this.server;
			builder["User Id"] = this.user;
			builder["Password"] = this.password;
			this.dbmsConnection = new SqlConnection(builder.ConnectionString);

			this.dbmsConnection.InfoMessage += new System.Data.SqlClient.SqlInfoMessageEventHandler(this.OnInfoMessage);

			// Get the Database Management System Name
			this.dbmsName = this.getDBMSName();

			// Get the Database Management System Version
			this.dbmsVersion = this.getDBMSVersion();

			// Ask for Concurrency Violation Statistics
			this.getMSDEConcurrencyViolations();
		}


		/// <summary>
		/// Runs sp_server_info and concatenates every attribute_value whose attribute_name is
		/// DBMS_NAME. The result is empty if no row matches.
		/// </summary>
		private string getDBMSName()
		{
			SqlCommand cmd = new SqlCommand("sp_server_info", this.dbmsConnection);
			string dbmsName = string.Empty;

			try 
			{
				// The connection is opened here and closed in the finally block, so it is closed
				// again before the next query reopens it.
				this.dbmsConnection.Open();
				
				try
				{
					SqlDataReader dr =  cmd.ExecuteReader();

					while(dr.Read()) 
					{
						if (dr["attribute_name"].ToString() == "DBMS_NAME")
							dbmsName += dr["attribute_value"];
					}
					dr.Close();
				} 
				catch(SqlException ex) 
				{
					throw(ex);
				} 
				finally 
				{
					if(this.dbmsConnection != null) 
						this.dbmsConnection.Close();
				}
			} 
			catch (SqlException ex) 
			{
				throw (ex);
			}

			return dbmsName;
		}


		/// <summary>
		/// Same query as getDBMSName, but it keeps the DBMS_VER rows and then reshapes the line
		/// breaks for display.
		/// </summary>
		private string getDBMSVersion()
		{
			SqlCommand cmd = new SqlCommand("sp_server_info", this.dbmsConnection);
			string dbmsVersion = string.Empty;

			try 
			{
				this.dbmsConnection.Open();
				
				try
				{
					SqlDataReader dr =  cmd.ExecuteReader();

					while(dr.Read()) 
					{
						if (dr["attribute_name"].ToString() == "DBMS_VER")
							dbmsVersion += dr["attribute_value"];
					}
					dr.Close();
				} 
				catch(SqlException ex) 
				{
					throw(ex);
				} 
				finally 
				{
					if(this.dbmsConnection != null) 
						this.dbmsConnection.Close();
				}
			} 
			catch (SqlException ex) 
			{
				throw (ex);
			}
			// The order of these three replacements matters. For example, "A (B)\n\tC\nD" becomes
			// "A (B)\tC\nD", then "A (B)\tC\rD", then "A (B)\nC\rD". Swapping the steps would turn
			// the new '\n' characters into '\r'.
			dbmsVersion = dbmsVersion.Replace(")\n", ")");
			dbmsVersion = dbmsVersion.Replace("\n", "\r");
			dbmsVersion = dbmsVersion.Replace("\t", "\n");
			return dbmsVersion;
		}


		/// <summary>
		/// DBCC output comes back as info messages, not as a result set. The statistics are stored
		/// by dbmsConnection_InfoMessage, and the returned string is always empty. A server
		/// that is not MSDE, or a login without the rights, fails the command, and the statistics
		/// are then not available.
		/// </summary>
		private string getMSDEConcurrencyViolations()
		{
			SqlCommand cmd = new SqlCommand("DBCC CONCURRENCYVIOLATION(DISPLAY)", this.dbmsConnection);
			string returnString = "";
			
			try 
			{
				this.dbmsConnection.Open();
				
				try
				{
					cmd.CommandType = CommandType.Text;
					// A handler is added on every call. Together with OnInfoMessage, each message
					// from this command reaches both handlers.
					this.dbmsConnection.InfoMessage += new SqlInfoMessageEventHandler(dbmsConnection_InfoMessage);
					cmd.ExecuteNonQuery();

				}
				catch(SqlException) 
				{
					sqlMsdeStatsValid = false;
				} 
				finally 
				{
					if(cmd != null)
						cmd.Dispose();
					if(this.dbmsConnection != null) 
						this.dbmsConnection.Close();
				}

			} 
			catch(SqlException ex) 
			{
				throw(ex);
			}

			return returnString;
		}


		/// <summary>
		/// Each message replaces the previous one, so only the last DBCC message is kept. Receiving
		/// any message marks the statistics as valid.
		/// </summary>
		private void dbmsConnection_InfoMessage(object sender, SqlInfoMessageEventArgs e)
		{
			// Capture the new line
			sqlMsdeConcurrencyViolationStats = e.Message.Replace("\n", "\r\n" );
			sqlMsdeStatsValid = true;
		}


		/// <summary>
		/// Appends every SqlError from each message. Errors grows for the life of the object and is
		/// never cleared.
		/// </summary>
		private void OnInfoMessage(object sender, SqlInfoMessageEventArgs args) 
		{
			foreach(SqlError err in args.Errors) 
			{
				this.errors.Add(err);
			}
			this.lastMessage = args.Message;
			this.lastSource = args.Source; 
		}

	}

}
