<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="AddTransactionLogDetail.aspx.cs" Inherits="FrontEnd_AddTransactionLogDetail" %>
