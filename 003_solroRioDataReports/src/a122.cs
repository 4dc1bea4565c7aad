namespace solroRio.DataReports
{
}
