<?xml version="1.0" encoding="utf-8"?>
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" indent="no" omit-xml-declaration="yes"/>
  <xsl:template match="/forum_home">
    <table class="forum">
      <tr><th>Board</th><th>Topics</th><th>Posts</th><th>Last post</th></tr>
      <xsl:for-each select="Category">
        <tr class="category"><td colspan="4"><xsl:value-of select="CatName"/></td></tr>
        <xsl:for-each select="Forum">
          <tr>
            <td><a href="{link}"><xsl:value-of select="Name"/></a><br/><small><xsl:value-of select="Description"/></small></td>
            <td><xsl:value-of select="TotalTopic"/></td>
            <td><xsl:value-of select="TotalReply"/></td>
            <td><xsl:if test="topic_url"><a href="{topic_url}"><xsl:value-of select="TopicName" disable-output-escaping="yes"/></a><br/>
              <a href="{mem_url}"><xsl:value-of select="UserName"/></a>, <xsl:value-of select="PostedDate"/></xsl:if></td>
          </tr>
        </xsl:for-each>
      </xsl:for-each>
    </table>
  </xsl:template>
</xsl:stylesheet>
